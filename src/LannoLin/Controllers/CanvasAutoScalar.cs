/*
 * Keeps a CanvasScaler's reference resolution at a width of 640, with a height that grows from 960
 * for screens taller than 3:2. The height is computed once at start, then recomputed whenever
 * polling every 0.3 seconds sees a size change, until the object is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LannoLin.Controllers
{
    [RequireComponent(typeof(CanvasScaler))]
    public class CanvasAutoScalar : MonoBehaviour
    {
        private int lastWidth;
        private int lastHeight;
        private bool stay = true;
        private int BaseScreenHeight = 960;
        private int BaseScreenWidth = 640;

        private float StandardScreenAspect = 1.5f;
        private float AspectMultiplier = 1.0f;
        // Use this for initialization
        void Start()
        {
            lastWidth = Screen.width;
            lastHeight = Screen.height;
            calculate_rects();
            StartCoroutine(check_for_resize());
        }
        IEnumerator check_for_resize()
        {
            lastWidth = Screen.width;
            lastHeight = Screen.height;

            while (stay)
            {
                if (lastWidth != Screen.width || lastHeight != Screen.height)
                {
                    calculate_rects();
                    lastWidth = Screen.width;
                    lastHeight = Screen.height;
                }
                yield return new WaitForSeconds(0.3f);
            }
        }

        private void calculate_rects()
        {
            // This takes height over width from the stored sizes. For example, 1080x2160 gives
            // 2.0, which divided by 1.5 is about 1.333, so the reference height becomes 1280.
            // Screens at 3:2 or wider clamp to 1 and keep 960.
            var AspectRatio = (float)lastHeight / (float)lastWidth;
            AspectMultiplier = AspectRatio / StandardScreenAspect;
            AspectMultiplier = (AspectMultiplier > 1) ? AspectMultiplier : 1;
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(BaseScreenWidth, (BaseScreenHeight * AspectMultiplier));
        }

        void OnDestroy()
        {
            // This ends the polling loop.
            stay = false;
        }
    }
}
