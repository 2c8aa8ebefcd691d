// Stand-in for the game's Unity scene files: the objects each scene holds that the scripts expect and never create themselves.
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Builds a scene's starting objects, as Unity loads them from the scene file.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// The first scene: the 3D town camera, NGUI's 2D root with its camera, the platform
		/// connectors, and Main, whose Start runs the whole startup.
		/// </summary>
		public static void LoadMain()
		{
			CreateCameras();

			new GameObject("GFacebook").AddComponent<GFacebook>();
			new GameObject("GDaldarioConnector").AddComponent<GDaldarioConnector>();
			new GameObject("Main").AddComponent<Main>();
		}

		private static void CreateCameras()
		{
			GameObject mainCam = new GameObject("Main Camera");
			mainCam.tag = "MainCamera";
			mainCam.AddComponent<Camera>();
			mainCam.AddComponent<AudioListener>();
			mainCam.AddComponent<Com_MainCam>();

			GameObject uiRoot = new GameObject("UI Root (2D)");
			GameObject uiCam = new GameObject("Camera");
			uiCam.transform.parent = uiRoot.transform;
			uiCam.AddComponent<Camera>();
			uiCam.AddComponent<UICamera>();
		}
	}
}
