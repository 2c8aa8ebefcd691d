/*
 * Drives a character's animation and movement. Start adds a CharacterController and enters Idle.
 * Each frame Update may swap Idle and Rest on a random timer, turns toward the last RotateTo
 * direction, and moves with gravity. MoveTo starts a Run that ends in Idle on arrival or
 * overshoot. Every state change crossfades the matching clip. OnEvent forwards to the
 * Com_NpcController on EvtTrigger.
 */
using UnityEngine;

public class Com_Character : MonoBehaviour {
	/// <summary>
	/// Other names of the ECharacterState values, to compare with State.
	/// </summary>
	public static class CharacterState {
		public const ECharacterState IDLE = ECharacterState.Idle;
	}

	private ECharacterState mCharState;
	private Animation mAnimation;
	private Transform mCharacterObject;
	private CharacterController mController;

	// Use for Movement
	private float cMoveSpeed = 7.0f;
	private float cRotateSpeed = 0.1f;
	private float cGravity = 5.0f;
	private float cDistanceThreshold = 1.0f;
	private float cCharacterRadius = 0.4f;
	private float cCharacterHeight = 1.2f;
	private Vector3 mStartPos = Vector3.zero;
	private Vector3 mTargetPos = Vector3.zero;
	private Vector3 mTempRelativePos = Vector3.zero;
	private Vector3 mMoveDirection  = Vector3.zero;
	private float mLastDistance;

	// Use for RndAction
	private float mDoActTimeCount=0.0f;
	private float mDoActRndTime = 10.0f;

	// Use for Event
	private GameObject mEvtTrigger;

	void Start () {		
		mAnimation = gameObject.GetComponent<Animation>();
		mCharacterObject = gameObject.transform;
		mController = gameObject.AddComponent<CharacterController>();
		mController.radius = cCharacterRadius;
		mController.height = cCharacterHeight;
		// Centering at half the height puts the capsule's bottom at the pivot, e.g. height 1.2
		// gives center y 0.6.
		mController.center = new Vector3(0, mController.height / 2, 0);
		mDoActRndTime = GData.mRandomSeed.Next(10, 30);

		State = ECharacterState.Idle;
		// The setter plays a clip only when the state changes, so this call makes sure the idle
		// clip starts even if the field already held Idle.
		DoAction(State);
	}

	// Property
	public ECharacterState State {
		get {
			return mCharState;
		}
		set {
			Set_State(value);
		}
	}

	public GameObject EvtTrigger {
		get {
			return mEvtTrigger;
		}
		set {
			mEvtTrigger = value;
		}
	}

	public float MoveSpeed {
		get {
			return cMoveSpeed;
		}
		set {
			cMoveSpeed = value;
		}
	}
	
	private void Update() {
		UpdateRndAct();
		// mTempRelativePos persists, so the character keeps turning a tenth of the remaining angle
		// each frame.
		UpdateRotate(mTempRelativePos);
		UpdatePosition(); 
	}

	private void DoAction(ECharacterState charState) {
		switch(charState){
		case ECharacterState.Idle:
			mAnimation.CrossFade("idle01");
			break;
		case ECharacterState.Rest:
			mAnimation.CrossFade("rest01");
			break;
		case ECharacterState.Run:
			mAnimation.CrossFade("run01");
			break;
		case ECharacterState.Walk:
			mAnimation.CrossFade("walk01");
			break;
		}
	}

	// Movement
	void UpdateRotate(Vector3 relativePos) {
		if(relativePos != Vector3.zero) {
			Quaternion aRot = Quaternion.LookRotation(relativePos);
			mCharacterObject.rotation = Quaternion.Slerp(mCharacterObject.rotation, aRot, cRotateSpeed);
		}
	}
	void UpdatePosition() {
		if(State == ECharacterState.Run) {
			// The direction is taken from start to target on the XZ plane, so it stays fixed for
			// the whole run.
			mMoveDirection = new Vector3(mTargetPos.x-mStartPos.x, 0, mTargetPos.z-mStartPos.z).normalized;
			mMoveDirection *= cMoveSpeed;
		}
		else {
			mMoveDirection = Vector3.zero;
		}
		// Gravity is added in every state, keeping the controller pressed down even while idle.
		mMoveDirection.y -= cGravity; 
		mController.Move(mMoveDirection * Time.deltaTime); 

		if(State == ECharacterState.Run) {
			float aDistance = Vector3.Distance(mCharacterObject.position, mTargetPos); 
			if(aDistance <= cDistanceThreshold) {
				State = ECharacterState.Idle;
			}
			else if(aDistance >= mLastDistance) { // Target넘어서 위치
				State = ECharacterState.Idle;
			}
			else {
				mLastDistance = aDistance;
			}
		}
	}

	// State
	void Set_State(ECharacterState aState) {
		// Setting the current state again is ignored, so the running animation is not restarted.
		if(mCharState!= aState) {
			mCharState = aState;
			DoAction(mCharState);
		}
	}

	// RndAction
	void UpdateRndAct() {
		// When GFunction.ChkTimeOut reports true, a new interval is drawn and an Idle character
		// switches to Rest; otherwise Rest returns to Idle once rest01 stops playing.
		if(GFunction.ChkTimeOut(ref mDoActTimeCount, Time.deltaTime, mDoActRndTime)) {
			mDoActRndTime = GData.mRandomSeed.Next(10, 30);
			if(State == ECharacterState.Idle) {
				State = ECharacterState.Rest;
			}
		}
		else {
			if(mAnimation.IsPlaying("rest01") == false) {
				if(State == ECharacterState.Rest) {
					State = ECharacterState.Idle;
				}
			}
		}
	}

	// External Func
	public void RotateTo(Vector3 targetPos) {
		// Y is zeroed so the facing only turns around the vertical axis.
		mTempRelativePos = new Vector3(targetPos.x-mCharacterObject.position.x, 0, targetPos.z-mCharacterObject.position.z);
	}

	public void MoveTo(Vector3 targetPos) {
		if(mCharacterObject == null) { return; }
		float aDistance = Vector3.Distance(mCharacterObject.position, targetPos); 
		// Targets within 1 unit are ignored and the state stays unchanged.
		if(aDistance <= cDistanceThreshold) {
			return;
		}
		mTargetPos = targetPos;
		mStartPos = mCharacterObject.position;
		State = ECharacterState.Run;
		mLastDistance = Vector3.Distance(mStartPos, mTargetPos);
		RotateTo(targetPos);
	}
	public bool CheckRotateOver() {
		Quaternion aRot = Quaternion.LookRotation(mTempRelativePos);
		// True when the facing is within 5 degrees of the last RotateTo direction.
		float aAngle = Quaternion.Angle(aRot, mCharacterObject.rotation);
		if(aAngle <= 5.0f) return true;
		return false;
	}

	// Event
	public void OnEvent(Transform objTrigger) {
		if(mEvtTrigger != null) {
			mEvtTrigger.GetComponent<Com_NpcController>().OnEvent(objTrigger);
		}
	}
}
