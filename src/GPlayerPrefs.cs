/*
 * Static wrapper over Unity's PlayerPrefs that gives each saved setting a typed property, with a
 * default returned when the key is missing. Floats, strings and ints are stored as they are, while
 * booleans are stored as int 1 or 0, and any other stored int reads back as false. Most setters
 * call PlayerPrefs.Save at once, but the volume setters only stage the change until
 * SavePlayerPrefs or another setter saves. AccountName and Password build their key from
 * GData.mServerNO, so each server number keeps its own stored pair.
 */
using UnityEngine;

public class GPlayerPrefs {
	#region CONSTS
	/// <summary>
	/// These strings are the PlayerPrefs keys, so renaming one leaves any value already saved under
	/// the old key unread.
	/// </summary>
	private const string BGMVOL_PREF_STR = "BgmVol";
	private const string SEVOL_PREF_STR = "SeVol";
	private const string GSIP_PREF_STR = "GSIp";
	private const string ACCOUNT_NAME_STR = "AccountName";
	private const string PASSWORD_STR = "Password";
	private const string SKIPMODE_STR = "SkipMode";
	private const string FB_POST_REQUEST = "FBPostRequest";
	private const string NOBACKUP_FLAG_OK = "SetNoBackupOK";

	// 所属サーバーNO 
	private const string GSNO_PREF_STR = "GSNo";

	// 戦闘スキップモード 
	private const string SKIPBATTLE_PREF_STR = "IsSkipBattle";

	// マップ解放時のフラグ設定 
	private const string FIRST_LOCK_STR = "IsFirstLock";
	private const string FIRST_UNLOCK_STR = "IsFirstUnLock";

	// アンドロイド通知ID登録用
	private const string ANDROID_NOTIFY_ID = "AndroidNotifyID";
	// アンドロイド通知スイッチ
	private const string NOTIFICATION_SWITCH = "NotifySwitch";

	// TDの付属データ
	private const string TD_ORDERID_STR = "TDOrderID";

	//
	// 約款関係
	//
	private const string AGREE_CONTRTACT_STR = "IsAgreeContract";

	// 最適化114用フラグVALUE 
	private const string OPTI_FLAG114 = "OptiFlag114";

	#endregion

	/// <summary>
	/// 音量設定を行う
	/// </summary>
	/// <param name="volVal">Vol value.</param>
	public static void SetBGMVol( float volVal ) {
		// Negative input is raised to 0, but there is no upper bound, so 1.5 is stored as 1.5.
		if ( volVal <= 0f ) {
			volVal = 0.0f;
		}
		// This goes through the BGMVol setter, which writes without PlayerPrefs.Save, so the value
		// reaches disk only after SavePlayerPrefs or another setter's save.
		BGMVol = volVal;
	}

	/// <summary>
	/// SE音量を設定する
	/// </summary>
	/// <param name="volVal">Vol value.</param>
	public static void SetSEVol( float volVal ) {
		// This uses the same zero floor as SetBGMVol, with no upper bound and no save of its own.
		if ( volVal <= 0f ) {
			volVal = 0.0f;
		}
		SEVol = volVal;
	}

	public static void SavePlayerPrefs() {
		// Flushes every pending PlayerPrefs change, including volume values staged by SetBGMVol
		// and SetSEVol.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// BGMの音量親数値
	/// </summary>
	public static float BGMVol {
		get {
			// フラグが保存されている場合はそれを返却
			if ( PlayerPrefs.HasKey( BGMVOL_PREF_STR ) ) {
				// If nothing is stored, 0.5 is returned. The getter applies no clamp, so any value
				// written directly through the setter comes back unchanged.
				return PlayerPrefs.GetFloat( BGMVOL_PREF_STR );
			}
			// 保存されてない場合は0.5で返却
			return 0.5f;
		}
		set {
			// Assigning BGMVol directly skips the zero floor in SetBGMVol, so -1 would be stored
			// as -1.
			PlayerPrefs.SetFloat( BGMVOL_PREF_STR, value );
		}
	}

	/// <summary>
	/// SEの音量親数値
	/// </summary>
	public static float SEVol {
		get {
			// フラグが保存されている場合はそれを返却
			if ( PlayerPrefs.HasKey( SEVOL_PREF_STR ) ) {
				return PlayerPrefs.GetFloat( SEVOL_PREF_STR );
			}
			// 保存されてない場合は0.5で返却
			return 0.5f;
		}
		set {
			// Like BGMVol, this writes without saving and without clamping.
			PlayerPrefs.SetFloat( SEVOL_PREF_STR, value );
		}
	}

	/// <summary>
	/// IPの取得と登録
	/// </summary>
	public static string GSIp {
		get {
			// IPの取得
			if ( PlayerPrefs.HasKey( GSIP_PREF_STR ) ) {
				return PlayerPrefs.GetString( GSIP_PREF_STR );
			}
			return string.Empty;
		}
		set {
			// The comparison reads through the getter. Assigning an empty string while no key
			// exists counts as unchanged, so nothing is written and the key stays absent.
			if ( !(GSIp.Equals( value )) ) {
				PlayerPrefs.SetString( GSIP_PREF_STR, value );
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// アカウント名の取得と設定
	/// </summary>
	public static string AccountName {
		get {
			// アカウント名の取得
			string keyStr = ACCOUNT_NAME_STR + (GData.mServerNO == 1 ? string.Empty : GData.mServerNO.ToString());
			if ( PlayerPrefs.HasKey( keyStr ) ) {
				return PlayerPrefs.GetString( keyStr );
			}
			return string.Empty;
		}
		set {
			// The getter works out the same server-specific key, so the comparison is against this
			// server's stored name only.
			if ( !(AccountName.Equals( value )) ) {
				string keyStr = ACCOUNT_NAME_STR + (GData.mServerNO == 1 ? string.Empty : GData.mServerNO.ToString());
				PlayerPrefs.SetString( keyStr, value );
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// passwardの取得と設定
	/// </summary>
	public static string Password {
		get {
			// passwardの取得
			string keyStr = PASSWORD_STR + (GData.mServerNO == 1 ? string.Empty : GData.mServerNO.ToString());
			if ( PlayerPrefs.HasKey( keyStr ) ) {
				return PlayerPrefs.GetString( keyStr );
			}
			return string.Empty;
		}
		set {
			if ( !(Password.Equals( value )) ) {
				string keyStr = PASSWORD_STR + (GData.mServerNO == 1 ? string.Empty : GData.mServerNO.ToString());
				PlayerPrefs.SetString( keyStr, value );
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// メインストーリーのスキップモードフラグの入出力
	/// </summary>
	public static bool IsMainStorySkip {
		get {
			// フラグが保存されている場合はそれを返却
			if ( PlayerPrefs.HasKey( SKIPMODE_STR ) ) {
				// Only 0 and 1 are recognised, so a stored 2 falls through to the final return and
				// reads as false.
				switch ( PlayerPrefs.GetInt( SKIPMODE_STR ) ) {
					case 0: return false;	// 未スキップモード
					case 1: return true;	// スキップモード
					default: break;
				}
			}

			// 保存されていない、もしくは異常値が入っていた場合
			return false;
		}
		set {
			// Unlike the string and int setters, the boolean setters write and save even when the
			// value is unchanged.
			if ( value ) {
				PlayerPrefs.SetInt( SKIPMODE_STR, 1 );
			}
			else {
				PlayerPrefs.SetInt( SKIPMODE_STR, 0 );
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// FB投稿リクエストが行われたかどうか
	/// </summary>
	public static bool IsFBRequestDone {
		get {
			if ( PlayerPrefs.HasKey( FB_POST_REQUEST ) ) {
				switch ( PlayerPrefs.GetInt( FB_POST_REQUEST ) ) {
					case 0: return false;			// 未リクエスト
					case 1: return true;			// リクエスト済み
					default: break;
				}
			}
			// 保存されていない、もしくは異常値が入っていた場合
			return false;
		}
		set {
			if ( value ) {
				PlayerPrefs.SetInt( FB_POST_REQUEST, 1 );
			}
			else {
				PlayerPrefs.SetInt( FB_POST_REQUEST, 0 );
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// ゲームサーバーNO
	/// </summary>
	public static int GSNo {
		get {
			if ( PlayerPrefs.HasKey( GSNO_PREF_STR ) ) {
				return PlayerPrefs.GetInt( GSNO_PREF_STR );
			}
			// The default is 1. Since the setter compares through this getter, assigning 1 on a
			// fresh install writes nothing and the key stays absent.
			return 1;
		}
		set {
			if ( GSNo != value ) {
				PlayerPrefs.SetInt( GSNO_PREF_STR, value );
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// バトル戦闘のスキップモードフラグの入出力
	/// </summary>
	public static bool IsBattleSkip {
		get {
			// フラグが保存されている場合はそれを返却
			if ( PlayerPrefs.HasKey( SKIPBATTLE_PREF_STR ) ) {
				// This uses the same 0/1 decoding as IsMainStorySkip, with a missing key or a
				// stray value read as false.
				switch ( PlayerPrefs.GetInt( SKIPBATTLE_PREF_STR ) ) {
					case 0: return false;   // 未スキップモード
					case 1: return true;  // スキップモード
					default: break;
				}
			}

			// 保存されていない、もしくは異常値が入っていた場合
			return false;

		}
		set {
			if ( value ) {
				PlayerPrefs.SetInt( SKIPBATTLE_PREF_STR, 1 );
			}
			else {
				PlayerPrefs.SetInt( SKIPBATTLE_PREF_STR, 0 );
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	///  ストーリーロックのアイコン初回フラグの取得
	/// </summary>
	public static bool IsFirstLock {
		get {
			if ( PlayerPrefs.HasKey( FIRST_LOCK_STR ) ) {
				// Decoding is 0/1 as above, so a fresh install reads false.
				switch ( PlayerPrefs.GetInt( FIRST_LOCK_STR ) ) {
					case 0: return false;   	// アイコン初回フラグが未起動
					case 1: return true;  		// アイコン初回フラグが起動
					default: break;
				}
			}

			// 保存されていない、もしくは異常値が入っていた場合
			return false;

		}
		set {
			if ( value ) {
				PlayerPrefs.SetInt( FIRST_LOCK_STR, 1 );
			}
			else {
				PlayerPrefs.SetInt( FIRST_LOCK_STR, 0 );
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// ストーリーの解放アイコン初回フラグの取得
	/// </summary>
	public static bool IsFirstUnLock {
		get {
			if ( PlayerPrefs.HasKey( FIRST_UNLOCK_STR ) ) {
				// Decoding is 0/1, and a missing key reads false.
				switch ( PlayerPrefs.GetInt( FIRST_UNLOCK_STR ) ) {
					case 0: return false; 	// アイコン初回解放されていない
					case 1: return true;  	// アイコン初回解放されている
					default: break;
				}
			}

			// 保存されていない、もしくは異常値が入っていた場合
			return false;

		}
		set {
			if ( value ) {
				PlayerPrefs.SetInt( FIRST_UNLOCK_STR, 1 );
			}
			else {
				PlayerPrefs.SetInt( FIRST_UNLOCK_STR, 0 );
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 通知スイッチ
	/// </summary>
	public static bool IsNotifyOFF {
		get {
			// フラグが保存されている場合はそれを返却
			if ( PlayerPrefs.HasKey( NOTIFICATION_SWITCH ) ) {
				// This returns true only for a stored 1, so a fresh install, with no key yet,
				// reads false.
				switch ( PlayerPrefs.GetInt( NOTIFICATION_SWITCH ) ) {
					case 0: return false;
					case 1: return true;
					default: break;
				}
			}

			// 保存されていない、もしくは異常値が入っていた場合
			return false;

		}
		set {
			if ( value ) {
				PlayerPrefs.SetInt( NOTIFICATION_SWITCH, 1 );
			}
			else {
				PlayerPrefs.SetInt( NOTIFICATION_SWITCH, 0 );
			}
			PlayerPrefs.Save();
		}
	}

	public static bool IsOptiOk114 {
		get {
			if ( PlayerPrefs.HasKey( OPTI_FLAG114 ) ) {
				// This flag is stored under OPTI_FLAG114 with the same 0/1 encoding, and anything
				// else reads false.
				switch ( PlayerPrefs.GetInt( OPTI_FLAG114 ) ) {
					case 0: return false;   // 未完了モード
					case 1: return true;  // 完了モード
					default: break;
				}
			}

			// 保存されていない、もしくは異常値が入っていた場合
			return false;

		}
		set {
			if ( value ) {
				PlayerPrefs.SetInt( OPTI_FLAG114, 1 );
			}
			else {
				PlayerPrefs.SetInt( OPTI_FLAG114, 0 );
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// TD付属データ：OrderID
	/// </summary>
	public static string TD_OrderID {
		get {
			if ( PlayerPrefs.HasKey( TD_ORDERID_STR ) ) {
				return PlayerPrefs.GetString( TD_ORDERID_STR );
			}

			// 保存されていない場合
			return string.Empty;

		}
		set {
			// Unlike the other string properties, this one writes and saves on every assignment,
			// even when the value is unchanged.
			PlayerPrefs.SetString( TD_ORDERID_STR, value );
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 約款同意のフラグの取得
	/// </summary>
	public static bool IsAgreeContract {
		get {
			if ( PlayerPrefs.HasKey( AGREE_CONTRTACT_STR ) ) {
				// Agreement counts only when exactly 1 is stored; a missing key or any other value
				// reads as not agreed.
				switch ( PlayerPrefs.GetInt( AGREE_CONTRTACT_STR ) ) {
					case 0: return false; 	// 約款未同意
					case 1: return true;  	// 約款同意済み
					default: break;
				}
			}

			// 保存されていない、もしくは異常値が入っていた場合
			return false;

		}
		set {
			if ( value ) {
				PlayerPrefs.SetInt( AGREE_CONTRTACT_STR, 1 );
			}
			else {
				PlayerPrefs.SetInt( AGREE_CONTRTACT_STR, 0 );
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// ANDROID用通知ID
	/// </summary>
	public static int AndroidNotifyID {
		get {
			if ( PlayerPrefs.HasKey( ANDROID_NOTIFY_ID ) ) {
				return PlayerPrefs.GetInt( ANDROID_NOTIFY_ID );
			}
			// The getter returns -1 when no ID has been stored. Assigning -1 while the key is
			// absent is seen as unchanged, so nothing is written.
			return -1;
		}
		set {
			// The comparison skips the write and disk save when the stored ID already equals the
			// new one.
			if ( AndroidNotifyID != value ) {
				PlayerPrefs.SetInt( ANDROID_NOTIFY_ID, value );
				PlayerPrefs.Save();
			}
		}
	}
}
