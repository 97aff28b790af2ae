/*
 * Shows the shared SharkCamera render texture in the attached RawImage, counting enabled instances
 * in a static field so the camera is hidden only when none remain.
 */
using UnityEngine;

using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class RoleTexture : MonoBehaviour
{
    private RawImage image;

    void Awake()
    {
        image = GetComponent<RawImage>();
    }
    static int activeCount = 0;

    void OnEnable()
    {
        SharkCamera.Instance.gameObject.SetActive(true);
        activeCount++;
        image.texture = SharkCamera.Instance.texture;
    }
    void OnDisable()
    {
        activeCount--;
        if (activeCount <= 0)
        {
            // Clamping at zero keeps an extra OnDisable from leaving the count negative.
            activeCount = 0;
            SharkCamera.Instance.Hide();
        }
    }
}
