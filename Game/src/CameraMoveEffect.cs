/*
 * Loads one shared camera-move particle effect under the UI effect camera. Each physics step shows
 * or hides its first child to match the camera's showMovingEffect flag.
 */
using UnityEngine;
using System.Collections;

public class CameraMoveEffect : MonoBehaviour
{

    static CameraMoveEffect moveEffect;
    ParticleSystem particle;
    Color color;

    /// <summary>
    /// Loads only while no instance exists, so repeated calls keep the first one.
    /// </summary>
    public static IEnumerator Init()
    {
        if (moveEffect == null)
        {
            ResourceRequest request = Resources.LoadAsync<GameObject>("Prefabs/CameraMoveEffect/CameraMove");
            yield return request;

            moveEffect = Object.Instantiate(request.asset as GameObject).GetComponent<CameraMoveEffect>();
            moveEffect.transform.SetParent(Global.uiEffectCamera.transform, false);
        }
    }

    void Awake()
    {
        particle = transform.GetComponentInChildren<ParticleSystem>();
        color = particle.startColor;
    }

    void FixedUpdate()
    {
        if (Global.camera.showMovingEffect)
            transform.GetChild(0).gameObject.SetActive(true);
        else
            transform.GetChild(0).gameObject.SetActive(false);
    }
}
