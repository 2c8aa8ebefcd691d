/*
 * Turns single-finger touch input on Android and iPhone into either a camera pan or a tap on a
 * scene object. Update routes the touch phases: Began records the start point and raycasts for the
 * touched object, Moved pans the camera inside fixed X/Z bounds, and Ended fires the tapped
 * object's event unless a pan happened, then hands the leftover horizontal offset to the explore
 * UI. IsDrag and mHitObj carry state from Down through Drag to Up.
 */
using UnityEngine;
//
// カメラ（使用中のカメラ）Class
//
[AddComponentMenu("OBTADOR/MainCam")]
public class Com_MainCam : MonoBehaviour {
    #region member
    //
    // Member
    //
    private bool IsDrag = false;//ドラッグフラグ
    /// <summary>
    /// Set only in Awake; on any other platform Update ignores input entirely.
    /// </summary>
    private bool IsMobile = false;//Mobile端末判断
    private Vector2 mStartPos = Vector2.zero;
    private Vector2 mMovePos = Vector2.zero;
    private GameObject mHitObj = null;
    /// <summary>
    /// Drag clamps the camera to X in [50, 116] and Z in [65, 119].
    /// </summary>
    private float mMaxPosX = 116f;
    private float mMinPosX = 50f;
    private float mMaxPosZ = 119f;
    private float mMinPosZ = 65f;
    public Camera mCam;
	//
	public static Com_MainCam mInst; 

    #endregion

    #region property

    private Transform CamTrans
    {
        get
        {
            return gameObject.transform;
        }
    }


    #endregion

    #region Unity Function
    // Use this for initialization
    void Awake () {
		// mCam must be on this same GameObject, since GetHitObj casts its rays through it.
		mCam = gameObject.GetComponent<Camera>();
        //-----------
        // Mobile端末判断する
        //-----------
        if ( (Application.platform == RuntimePlatform.Android) || ( Application.platform == RuntimePlatform.IPhonePlayer ) ) {
            IsMobile = true;
        }
		//
		mInst = this;
	}

    // Update is called once per frame
    void Update ()
    {
        //---------
        //スマホ操作
        //---------
        if (IsMobile && (Input.touchCount > 0))
        {
            // Only the first touch is read; extra fingers are ignored.
            if (Input.touches[0].phase == TouchPhase.Began)//touch begin
            {
                mStartPos = Input.touches[0].position;
                // Starting mMovePos at the touch point makes a tap with no movement report a zero
                // offset at release.
                mMovePos  = mStartPos;
                Down();
            }
            else if (Input.touches[0].phase == TouchPhase.Moved)//slider操作処理
            {
                mMovePos = Input.touches[0].position;
                Drag();
            }
            else if (Input.touches[0].phase == TouchPhase.Ended)//touch end
            {
                Up();
				//
				if(UI004_Explore.IsExist){
					// Drag rebases mStartPos after each pan step, so this offset is usually under
					// 3 pixels; it grows only while Drag bails out, e.g. start x 200, end x 140
					// with GData.mUiMaskCount above 0 gives -60.
					UI004_Explore.Inst.SlideStage(mMovePos.x - mStartPos.x);
				}
				//
				mStartPos = Vector2.zero;
            }
        }
    }

    #endregion

    #region funtion
    //
    // リリースイベント
    //
    private void Up()
    {
        // A touch that hit nothing or turned into a pan is not a tap; both flags reset for the
        // next touch.
        if (!mHitObj || IsDrag) {
			mHitObj = null;
            IsDrag = false;
            return;
        }

		if (!GFunction.ChkPlayerCanDoEvent()) {
			return;
		}

        // Layer 9 goes to Com_EventController and layer 11 to Com_Character; other layers do
        // nothing.
        if (mHitObj.layer == 9)//イベント処理
        {
            mHitObj.GetComponent<Com_EventController>().OnEvent(mHitObj.transform);
        }
        else if (mHitObj.layer == 11)//キャラクター
        {
            mHitObj.GetComponent<Com_Character>().OnEvent(mHitObj.transform);
        }
		mHitObj = null;
    }
    //
    // スライド
    //
    private void Drag()
    {
        // While the UI mask count is positive, no pan happens and mStartPos is not rebased.
        if (GData.mUiMaskCount > 0)
        {
            return;
        }

        if (Vector3.Distance(mStartPos, mMovePos) > 3f)
        {
            Vector3 sub = mStartPos - mMovePos;
            // Sin and Atan take the y component of the rotation quaternion; e.g. y = 0.5 and sub =
            // (10, 0) move X by about -0.144 and Z by about +0.144.
            float moveX = CamTrans.position.x - sub.x * 0.03f * Mathf.Sin(CamTrans.rotation.y) - sub.y * 0.05f * Mathf.Atan(CamTrans.rotation.y);
            float moveZ = CamTrans.position.z + sub.x * 0.03f * Mathf.Sin(CamTrans.rotation.y) - sub.y * 0.05f * Mathf.Atan(CamTrans.rotation.y);
            moveX = Mathf.Max(mMinPosX, Mathf.Min(mMaxPosX, moveX));
            moveZ = Mathf.Max(mMinPosZ, Mathf.Min(mMaxPosZ, moveZ));
            CamTrans.position = new Vector3(moveX, CamTrans.position.y, moveZ);

            // Rebasing makes each Moved event apply only the increment since the last pan step.
            mStartPos = mMovePos;

            // Tells Up to treat this release as the end of a pan, not a tap.
            IsDrag = true;

            if (EmitManager.IsExist) 
            { 
                EmitManager.Inst.SetEmitCamPos(CamTrans.position); 
            } 
        }
    }
    //
    // クリックイベント
    //
    private void Down()
    {
        if (!GFunction.ChkPlayerCanDoEvent())
        {
            mHitObj = null;
            return;
        }

        mHitObj = GetHitObj(mStartPos);
    }

    /// <summary>
    /// Returns the object of the first hit along the ray from the screen point, or null when
    /// nothing is hit.
    /// </summary>
    private GameObject GetHitObj(Vector2 pos)
    {
        RaycastHit hInfo;
        Ray ray = mCam.ScreenPointToRay(pos);

        if (Physics.Raycast(ray, out hInfo))
        {
            return hInfo.transform.gameObject;
        }

        return null;
    }

    #endregion
}
