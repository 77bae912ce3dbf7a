/*
 * Camera effects reached through static methods. Fades, the blood splash and the film bars go to
 * GameUI. Punch and earthquake tween the DeltaPosition of the main camera's PlayerCameraTracker,
 * and shake moves the camera object through iTween. Awake must first run on one instance, since it
 * fills the static camera and tracker fields, and Earthquake runs its coroutine on that instance.
 */
using Holoville.HOTween;
using UnityEngine;

public class CameraEffects : MonoBehaviour
{
    public float FilmLinePosition { get; set; }

    private static Camera _camera;
    private static PlayerCameraTracker _tracker;
    private static Texture2D _redFadetexture;
    private static CameraEffects _instance;

    public Texture Black;
    public UIRoot HUD;

    private static bool _showGUI;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // A second instance removes only this component; the first stays in use.
            Destroy(this);
            return;
        }

        _camera = Camera.mainCamera;
        _tracker = _camera.GetComponent<PlayerCameraTracker>();
        iTween.Init(_camera.gameObject);
    }

    public static void FadeIn(float time)
    {
        GameUI.CameraEffectsUI.FadeIn(time);
    }

    public static void FadeOut(float time)
    {
        GameUI.CameraEffectsUI.FadeOut(time);
    }

    public static void ShowBloodSplash()
    {
        GameUI.CameraEffectsUI.ShowBloodSplash();
    }

    public static void Punch(Vector3 direction, float amount = 1)
    {
        // Skipped while any tween is linked to the tracker, so punches don't stack; two 0.3 s yoyo
        // loops move out and back.
        if (!HOTween.IsLinkedTo(_tracker))
        {
            HOTween.To(_tracker, 0.3f, new TweenParms().Prop("DeltaPosition", direction.normalized * amount).Loops(2, LoopType.Yoyo));
        }
    }

    public static void Shake()
    {
        iTween.ShakePosition(_camera.gameObject, Vector3.one, 0.5f);
    }

    public static void Earthquake()
    {
        _instance.StartCoroutine(EartquakeCoroutine(0.7f));
    }

    private static System.Collections.IEnumerator EartquakeCoroutine(float amount)
    {
        float startTime = Time.realtimeSinceStartup;
        // Each 0.1 s step jumps to a random offset and divides the amount by 1.05, so over about
        // 80 steps 0.7 falls to near 0.014, followed by a 0.5 s return to zero.
        while (Time.realtimeSinceStartup < startTime + 8f)
        {
            HOTween.To(_tracker, 0.1f, "DeltaPosition", UnityEngine.Random.onUnitSphere * amount);
            amount /= 1.05f;
            yield return new WaitForSeconds(0.1f);
        }
        HOTween.To(_tracker, 0.5f, "DeltaPosition", Vector3.zero);
    }

    public static void StartFilmEffect(float time = 1)
    {
        GameUI.CameraEffectsUI.ShowCinemaEffect(time);
    }

    public static void StopFilmEffect(float time = 1)
    {
        GameUI.CameraEffectsUI.HideCinemaEffect(time);
    }
}
