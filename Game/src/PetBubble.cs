/*
 * Spawns rising bubble images inside this rect. Awake creates count inactive Image children and
 * stores half the rect's size. Update moves each active bubble up and enlarges it, hides any
 * bubble that reaches the top, and roughly every gap seconds, give or take 30%, reactivates one
 * hidden bubble at the bottom.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetBubble : MonoBehaviour
{
    [SerializeField]
    int count;
    [SerializeField]
    float upSpeed;
    [SerializeField]
    float gap;//时间间隔
    RectTransform[] paopaos;
    [SerializeField]
    Sprite paopao;
    float showBubbleTime;
    Vector2 size;

    void Awake()
    {
        // Computes the rect's size from its anchors and offsets, measured against the canvas size.
        // For example, anchors 0 to 1 on a 1080 x 1920 canvas with zero offsets give 1080 x 1920.
        Vector2 canvasSize = Global.canvas.GetComponent<RectTransform>().sizeDelta;
        RectTransform myRect = transform as RectTransform;
        Vector2 max = new Vector2(myRect.anchorMax.x * canvasSize.x, myRect.anchorMax.y * canvasSize.y);
        Vector2 min = new Vector2(myRect.anchorMin.x * canvasSize.x, myRect.anchorMin.y * canvasSize.y);
        Vector2 parentMax = max + myRect.offsetMax;
        Vector2 parentMin = min + myRect.offsetMin;
        size = parentMax - parentMin;
        // The size is halved because the new bubbles' RectTransforms are anchored at the centre,
        // so positions run from -size to +size. In the example above that is 540 x 960.
        size /= 2;
        paopaos = new RectTransform[count];
        for (int i = 0; i < paopaos.Length; i++)
        {
            GameObject paopaoObj = new GameObject();
            paopaoObj.name = "Bubble" + i;
            Image image = paopaoObj.AddComponent<Image>();
            image.sprite = paopao;
            image.SetNativeSize();
            paopaoObj.transform.SetParent(transform, false);
            paopaoObj.SetActive(false);
            paopaos[i] = paopaoObj.transform as RectTransform;
        }
    }

    void Update()
    {
        foreach (RectTransform rectTrans in paopaos)
        {
            if (!rectTrans.gameObject.activeInHierarchy)
                continue;
            rectTrans.anchoredPosition += Vector2.up * Time.deltaTime * upSpeed;
            // Scale grows about 10% per second, compounded each frame: at 60 fps the factor is
            // about 1.0017.
            rectTrans.localScale *= Time.deltaTime * 0.1f + 1f;
            //超出范围消失
            if (rectTrans.anchoredPosition.y >= size.y)
            {
                rectTrans.gameObject.SetActive(false);
            }
        }
        //隔一定时间产生吐泡泡
        if (Time.time - showBubbleTime > gap * Random.Range(0.7f, 1.3f))
        {
            //寻找到未激活状态的泡泡
            foreach (RectTransform rectTrans in paopaos)
            {
                // If every bubble is active, none is spawned and showBubbleTime is not reset, so
                // the check passes again on the next frame.
                if (!rectTrans.gameObject.activeInHierarchy)
                {
                    //设定泡泡位置
                    rectTrans.gameObject.SetActive(true);
                    // A bubble starts on the bottom edge, at least 20 units in from either side,
                    // at 0.3 scale.
                    rectTrans.anchoredPosition = new Vector2(Random.Range(-size.x + 20, size.x - 20), -size.y);
                    rectTrans.localScale = Vector3.one * 0.3f;
                    showBubbleTime = Time.time;
                    break;
                }
            }
        }
    }
}
