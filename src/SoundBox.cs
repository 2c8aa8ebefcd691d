/*
 * Plays one sound effect on its own AudioSource and then removes itself. PlaySound sets the volume
 * and loads the clip, either from the web in a coroutine or locally through RMS. Once playback
 * starts, mIsPlaying is set. When the source finishes, Update calls StopSound, which unsubscribes
 * from the effect volume and destroys the GameObject.
 */
using UnityEngine;
using System.Collections;
using WelbeTec.DesignPattern;

public class SoundBox : MonoBehaviour
{
	AudioSource mSound;
	/// <summary>
	/// This stays false while loading, so Update cannot destroy the object before the clip has
	/// started.
	/// </summary>
	bool mIsPlaying;
	float mVol = GPlayerPrefs.SEVol;
	Observer<float> mObserver = new Observer<float>();

	void Awake()
	{
		mSound = gameObject.AddComponent<AudioSource>();
		Subscribe( AudioSys.Inst );
		gameObject.transform.parent = AudioSys.Inst.gameObject.transform;
	}

	void Update()
	{
		if( mIsPlaying && !mSound.isPlaying )
		{
			StopSound();
		}
	}

	IEnumerator WebLoadSound( string seName, AudioType type )
	{
		using( WWW www = new WWW( seName ) )
		{
			mSound.clip = www.GetAudioClip( false, true, type );
			mSound.volume = mVol;
			while( !mSound.clip.isReadyToPlay ){ if( !string.IsNullOrEmpty( www.error ) ){ StopSound(); yield break; } yield return www; }	
			mSound.Play();
			mIsPlaying = true;
			www.Dispose();
		}
	}

	void LocalLoadSound( string seName )
	{
		MonoSingleton<RMS>.Inst.LoadEx( seName, delegate( Object aObj ) {
			mSound.clip  = aObj as AudioClip;
			mSound.volume = mVol;
			mSound.Play();
			mIsPlaying = true;
		} );
	}

	public void PlaySound( string url, string seName, float seVol, AudioType type )
	{
		mVol = seVol;

		if( url == string.Empty )
		{
			LocalLoadSound( seName ); 
		}
		else
		{
			StartCoroutine( WebLoadSound( url + seName, type ) );
		}
	}

	public void Mute( bool flag )
	{
		mSound.mute = flag;
	}

	public void Loop( bool flag )
	{
		// With looping on, the source keeps playing and Update never ends it, so StopSound must be
		// called directly.
		mSound.loop = flag;
	}

	public void StopSound()
	{
		// Unsubscribing first keeps later volume notifications from reaching this destroyed
		// object.
		Unsubscribe();

		mSound.Stop();
		mSound.clip = null;
		GameObject.Destroy( gameObject );
	}

	void OnNext( float oValue )
	{
		mVol = oValue;
		mSound.volume = mVol;
	}

	public void Subscribe( AudioSys audiosys )
	{
		mObserver.Subscribe( audiosys.SoundOB, OnNext );
	}

	public void Unsubscribe()
	{
		mObserver.Unsubscribe();
	}
}
