/*
 * Loading overlay that moves its layer to the top once loaded and clears and stops its loading
 * particle effect when hidden.
 */
using UnityEngine;
public class UI001_Loading:UISingleton<UI001_Loading>
{
	private ParticleSystem mEffLoad;
	protected override void OnLoadComplete ()
	{
		ComponentUtil.GetComponent<UILayer>(ResName).Kind = UILayer.LayerKind.Top;
		mEffLoad = ComponentUtil.GetComponent<ParticleSystem>(ResName+"/aniLoading/Ef7003");
	}

	protected override void OnShow (bool isShow)
	{
		if(!isShow)
		{
			mEffLoad.Clear();
			mEffLoad.Stop();
		}
	}
}
