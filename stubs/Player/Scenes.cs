// Stand-in for the game's Unity scene files: the objects each scene holds that the scripts expect and never create themselves.
using System.Collections;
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

		/// <summary>
		/// The AVG editor scene: the two cameras (the screens hang under the 2D one; the AVG's
		/// camera effects read the main one's Com_MainCam) and Scene_AvgEditor, whose Start loads
		/// the AVG tables and shows UI_AvgEditor.
		/// </summary>
		public static void LoadAvgEditor()
		{
			CreateCameras();

			new GameObject("Scene_AvgEditor").AddComponent<Scene_AvgEditor>();
		}

		/// <summary>
		/// The character view scene: NGUI's 2D root with its camera (the screens hang under it; no
		/// script here reads the main camera). Scene_CharacterView's Start looks up the stage spot
		/// "UI012_AvgModeBg/AvgBackground/posM" and the id input "UI_AvgEditor/Input", and nothing
		/// calls its BtnPlayClick, so the scene holds them: the spot, and under the 2D camera the
		/// input and a button "UI_AvgEditor/btnPlay" whose UIButtonMessage (set in the inspector)
		/// sends BtnPlayClick to it. UI_CharacterView binds its lists to the Animation of the
		/// character standing at posM when it loads, and nothing in code shows it; the scene shows
		/// it once the first character stands there.
		/// </summary>
		public static void LoadCharacterView()
		{
			GameObject uiCam = CreateUiRoot();

			GameObject posM = new GameObject("posM");
			posM.transform.parent = Child(new GameObject("UI012_AvgModeBg"), "AvgBackground").transform;

			GameObject editor = Child(uiCam, "UI_AvgEditor");
			Child(editor, "Input").AddComponent<UIInput>();
			GameObject btnPlay = Child(editor, "btnPlay");
			btnPlay.AddComponent<BoxCollider>();
			UIButtonMessage message = btnPlay.AddComponent<UIButtonMessage>();

			GameObject scene = new GameObject("Scene_CharacterView");
			message.target = scene;
			message.functionName = "BtnPlayClick";
			scene.AddComponent<Scene_CharacterView>().StartCoroutine(ShowViewOnceCharStands(posM.transform));
		}

		private static IEnumerator ShowViewOnceCharStands(Transform posM)
		{
			while (posM.childCount == 0)
			{
				yield return null;
			}
			MonoSingleton<UI_CharacterView>.Inst.Show(true);
		}

		private static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		private static void CreateCameras()
		{
			GameObject mainCam = new GameObject("Main Camera");
			mainCam.tag = "MainCamera";
			mainCam.AddComponent<Camera>();
			mainCam.AddComponent<AudioListener>();
			mainCam.AddComponent<Com_MainCam>();

			CreateUiRoot();
		}

		private static GameObject CreateUiRoot()
		{
			GameObject uiRoot = new GameObject("UI Root (2D)");
			GameObject uiCam = new GameObject("Camera");
			uiCam.transform.parent = uiRoot.transform;
			uiCam.AddComponent<Camera>();
			uiCam.AddComponent<UICamera>();
			return uiCam;
		}
	}
}
