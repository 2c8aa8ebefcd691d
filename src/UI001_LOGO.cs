/*
 * Splash screen that, five seconds after being shown, fades the camera out, starts the game, fades
 * back in and destroys its own instance. A load error starts the game at once.
 */
using UnityEngine;
using Holoville.HOTween;
public class UI001_LOGO:UISingleton<UI001_LOGO>
{

	void GoFadeOut()
	{
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut,0.0f,GoStart);
	}
	
	void GoStart()
	{
		Main.mInst.NormalStart();
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn,0.0f,null);
		Show (false);
		MonoSingleton<UI001_LOGO>.DestroyInst();
	}
	
	protected override void OnLoadComplete ()
	{
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn,0.0f,null);
	}

	protected override void OnShow (bool isShow)
	{
		Invoke("GoFadeOut",5.0f);
	}

	protected override void OnLoadError ()
	{
		GoStart();
	}
}
