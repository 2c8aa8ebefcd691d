/*
 * Front end for game audio. Callers ask for background music or a sound effect by file name or
 * numeric id. Music goes to the MusicBox singleton, and each effect gets a new SoundBox object. It
 * also owns both volumes, saving them in GPlayerPrefs and broadcasting each change through two
 * observables that MusicBox and every live SoundBox subscribe to.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class AudioSys : MonoSingleton<AudioSys>
{

	const string OGG_EXT = ".ogg";
	const string MP3_EXT = ".mp3";

	/// <summary>
	/// Base location put in front of file names; Awake leaves it empty, which sends MusicBox and
	/// SoundBox down their local-load branch.
	/// </summary>
	string AUDIO_URL;
	string mFileExt;
	AudioType mAudiotype;

	Observable<float> mSound = new Observable<float>();
	Observable<float> BGObseverable = new Observable<float>();

	void Awake()
	{
		AUDIO_URL = string.Empty;
		mFileExt = MP3_EXT;
		mAudiotype = AudioType.MPEG;

		if( GDefine._LoadType == RMSGlobal.LT.INFO )
		{
			mFileExt = string.Empty;
		}	

		ChangeBGMVol( GPlayerPrefs.BGMVol );
		ChangeSEVol( GPlayerPrefs.SEVol );

		gameObject.AddComponent<AudioListener>();
	}

	public void PlayMusic( string fileName )
	{
		// The extension is added only outside the INFO load type, e.g. "title" becomes
		// "title.mp3".
		if( GDefine._LoadType != RMSGlobal.LT.INFO )
		{
			fileName = fileName + mFileExt;
		}

		MonoSingleton<MusicBox>.Inst.PlayMusic( AUDIO_URL, fileName, mAudiotype );
	}

	public void PlayMusic( int bgmId )
	{
		string fileName = GFunction.GetBGMFileName( bgmId );
		PlayMusic( fileName );
	}
	
	public void StopMusic()
	{
		MonoSingleton<MusicBox>.Inst.StopMusic( AUDIO_URL );
	}

	public void PlaySound( string fileName )
	{
		// Each effect gets its own GameObject, and SoundBox destroys that object when the clip
		// ends.
		GameObject AudioSrc = new GameObject( "Sound" );
		SoundBox src = AudioSrc.AddComponent<SoundBox>();
		src.PlaySound( AUDIO_URL, fileName, GPlayerPrefs.SEVol, mAudiotype );
	}

	public void PlaySound( int seId )
	{
		string fileName = GFunction.GetSoundFileName( seId );
		PlaySound( fileName );		
	}

	public void MuteMusic( bool isMute )
	{
		MonoSingleton<MusicBox>.Inst.Mute( isMute );
	}

	public Observable<float> SoundOB
	{
		get{ return mSound; }
	}

	public Observable<float> BGMusicOB
	{
		get{ return BGObseverable; }
	}

	void ChangeBGMVol( float bgmVol )
	{
		// Negative or unchanged values are ignored: with 0.8 stored, 0.5 is saved and sent to
		// subscribers, while -1 or 0.8 does nothing.
		if( bgmVol >= 0 && bgmVol != GPlayerPrefs.BGMVol )
		{
			GPlayerPrefs.SetBGMVol( bgmVol );
			BGMusicOB.Notify( GPlayerPrefs.BGMVol );
		}
	}

	void ChangeSEVol( float seVol )
	{
		if( seVol >= 0 && seVol != GPlayerPrefs.SEVol )
		{
			GPlayerPrefs.SetSEVol( seVol );
			SoundOB.Notify( GPlayerPrefs.SEVol );
		}
	}

	public float BGMVol{
		get{ return GPlayerPrefs.BGMVol; }
		set{ ChangeBGMVol( value ); }
	}

	public float SEVol{
		get{ return GPlayerPrefs.SEVol; }
		set{ ChangeSEVol( value ); }
	}
}
