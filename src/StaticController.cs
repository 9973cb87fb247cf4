/*
 * Keeps one persistent holder of shared game services, created from Resources prefabs and exposed
 * through static members. Load creates the holder first and keeps it across scene loads. It then
 * creates and parents under it only the camera and controllers that are currently null, so
 * repeated calls rebuild just what was destroyed. ReturnCamera and PlaceCamera move the single
 * camera between the holder and a given mount, and Hide forwards to three controllers; all need
 * Load to have run.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class StaticController : MonoBehaviour
{
	public static Camera Camera { get; private set; }
	public static AmplifyColorEffect CameraColorCorrection { get; private set; }
	public static BlurOptimized CameraBlur { get; private set; }
	public static ExplosionController ExplosionController;
	public static BulletController BulletController;
	public static CollectableItemsController CollectableItemsController;
	public static LoadLevel LoadLevel;
	private static StaticController _instance;

	public static void Load()
	{
		if (_instance == null)
		{
			_instance = (Instantiate(Resources.Load("Prefab/Game/StaticController")) as GameObject).GetComponent<StaticController>();
			DontDestroyOnLoad(_instance.gameObject);
		}
		if (LoadLevel == null)
		{
			LoadLevel = (Instantiate(Resources.Load("Prefab/LoadLevel")) as GameObject).GetComponent<LoadLevel>();
			LoadLevel.transform.parent = _instance.transform;
		}
		if (Camera == null)
		{
			Camera = (Instantiate(Resources.Load("Prefab/Camera")) as GameObject).GetComponent<Camera>();
			CameraColorCorrection = Camera.GetComponent<AmplifyColorEffect>();
			CameraBlur = Camera.GetComponent<BlurOptimized>();
			// The camera reaches the holder through ReturnCamera, which also resets its view.
			ReturnCamera();
		}
		if (ExplosionController == null)
		{
			ExplosionController = (Instantiate(Resources.Load("Prefab/Game/ExplosionController")) as GameObject).GetComponent<ExplosionController>();
			ExplosionController.transform.parent = _instance.transform;
			ExplosionController.Load();
		}
		if (BulletController == null)
		{
			BulletController = (Instantiate(Resources.Load("Prefab/Game/BulletController")) as GameObject).GetComponent<BulletController>();
			BulletController.transform.parent = _instance.transform;
			BulletController.Load();
		}
		if (CollectableItemsController == null)
		{
			CollectableItemsController = (Instantiate(Resources.Load("Prefab/Game/CollectableItemsController")) as GameObject).GetComponent<CollectableItemsController>();
			CollectableItemsController.transform.parent = _instance.transform;
			CollectableItemsController.Load();
		}
	}

	/// <summary>
	/// Puts the camera back under the holder with a 75 degree field of view and blur turned off.
	/// </summary>
	public static void ReturnCamera()
	{
		Camera.transform.parent = _instance.transform;
		Camera.fieldOfView = 75f;
		if (CameraBlur != null)
		{
			CameraBlur.blurSize = 0f;
			CameraBlur.enabled = false;
		}
	}

	/// <summary>
	/// Mounts the camera at the given transform's origin and rotation, turns blur off and sets the
	/// color lookup texture; a null colorCorrect clears it.
	/// </summary>
	public static void PlaceCamera(Transform position, Texture2D colorCorrect = null)
	{
		if (CameraBlur != null)
		{
			CameraBlur.blurSize = 0f;
			CameraBlur.enabled = false;
		}
		Transform cameraTransform = Camera.transform;
		cameraTransform.parent = position;
		cameraTransform.localPosition = Vector3.zero;
		cameraTransform.localEulerAngles = Vector3.zero;
		Camera.gameObject.SetActive(true);
		SetColorCorrection(colorCorrect);
	}

	private static void SetColorCorrection(Texture2D colorCorrect)
	{
		if (colorCorrect == null)
		{
			CameraColorCorrection.LutTexture = null;
			return;
		}
		CameraColorCorrection.LutTexture = colorCorrect;
	}

	public static void Hide()
	{
		ExplosionController.Hide();
		BulletController.Hide();
		CollectableItemsController.Hide();
	}
}
