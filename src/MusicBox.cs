/*
 * Plays one background track at a time on a single AudioSource parented under the AudioSys object.
 * PlayMusic cancels any pending load, records the requested name and starts a coroutine. The
 * coroutine fades the current track out, clears it, then loads the new clip from the web or
 * locally and plays it. Update restarts the clip whenever it stops, so a loaded track repeats even
 * with loop off. Volume changes arrive from AudioSys through OnNext.
 */
using UnityEngine;
using System.Collections;
using WelbeTec.DesignPattern;

public class MusicBox : MonoSingleton<MusicBox>
{
	AudioSource mBGMusic;
	float mVol = GPlayerPrefs.BGMVol;
	Observer<float> mObserver = new Observer<float>();
	Coroutine mLoad;
	string mLoadName;

	void Awake()
	{
		mBGMusic = gameObject.AddComponent<AudioSource>();
		Subscribe( AudioSys.Inst );
		gameObject.transform.parent = AudioSys.Inst.gameObject.transform;
	}

	void Update()
	{
		if( mBGMusic.clip != null )
		{
			if( !mBGMusic.isPlaying )
			{
				mBGMusic.Play();
			}
		}
	}

	IEnumerator WebLoadBGMusic( string fileName, AudioType type )
	{
		// Each frame moves the volume a fraction 2*deltaTime toward 0, e.g. at 60 fps 1.0 becomes
		// about 0.967, until it is 0.1 or less.
		while( mBGMusic.volume > 0.1f )
		{
			mBGMusic.volume = Mathf.Lerp( mBGMusic.volume, 0, Time.deltaTime*2 );
			yield return 0;
		}

		StopMusic( fileName );

		using( WWW www = new WWW( fileName ) )
		{
			mBGMusic.clip = www.GetAudioClip( false, true, type );
			// The clip is named after the requested file so IsMusicPlaying can recognise it.
			mBGMusic.clip.name = mLoadName;
			mBGMusic.volume = mVol;

			// On a download error the track is cleared and the coroutine ends without playing.
			while( !mBGMusic.clip.isReadyToPlay ){ if( !string.IsNullOrEmpty( www.error ) ){ StopMusic( fileName ); yield break; } yield return www; }	

			mBGMusic.loop = false;
			mBGMusic.Play();
			www.Dispose();
		}
	}


	IEnumerator LocalLoadBGMusic( string fileName, AudioType audioType )
	{
		while( mBGMusic.volume > 0.1f )
		{
			mBGMusic.volume = Mathf.Lerp( mBGMusic.volume, 0, Time.deltaTime*2 );
			yield return 0;
		}

		StopMusic( string.Empty );

		if( GDefine._LoadType == RMSGlobal.LT.INFO )
		{
			MonoSingleton<RMS>.Inst.LoadEx( fileName, delegate( Object aObj ) {
				mBGMusic.clip  = aObj as AudioClip;
				mBGMusic.volume = mVol;
				mBGMusic.Play();
			} );
		}
		else
		{
			string path = RMSGlobal.GetDataUrl( fileName );
			using( WWW www = new WWW( path ) )
			{
				mBGMusic.clip = www.GetAudioClip( false, true, audioType );
				mBGMusic.clip.name = fileName;
				mBGMusic.volume = mVol;

				while( !mBGMusic.clip.isReadyToPlay ){ yield return www; }	

				mBGMusic.loop = false;
				mBGMusic.Play();
				www.Dispose();
			}		
		}
	}

	public void PlayMusic( string urlPath, string fileName, AudioType type )
	{
		if( IsMusicPlaying( fileName ) )
		{
			return;
		}

		// Cancelling the previous load keeps two coroutines from fading and assigning clips on the
		// same source at once.
		if( mLoad != null )
		{
			StopCoroutine( mLoad );
		}
		mLoadName = fileName;

		if( urlPath == string.Empty )
		{
			mLoad = StartCoroutine( LocalLoadBGMusic( fileName, type ) );
		}
		else
		{
			mLoad = StartCoroutine( WebLoadBGMusic( urlPath + fileName, type ) );
		}
	}

	public void Mute( bool isMute )
	{
		mBGMusic.mute = isMute;
	}

	public void Loop( bool isLoop )
	{
		mBGMusic.loop = isLoop;
	}

	public void StopMusic( string urlPath )
	{
		// Volume is zeroed here, and the next load restores it from mVol.
		mBGMusic.volume = 0.0f;
		mBGMusic.Stop();
		mBGMusic.clip = null;
	}

	public bool IsMusicPlaying( string fileName )
	{
		if( mBGMusic.clip == null )
		{
			return false;
		}

		return mBGMusic.clip.name == fileName;
	}

	void OnNext( float oValue )
	{
		mVol = oValue;
		mBGMusic.volume = mVol;
	}

	public void Subscribe( AudioSys audiosys )
	{
		mObserver.Subscribe( audiosys.BGMusicOB, OnNext );
	}

	public void Unsubscribe()
	{
		mObserver.Unsubscribe();
	}
}
