/*
 * Forces the attached camera to a fixed 360:576 portrait aspect when the scene starts.
 */
using UnityEngine;

public class AspectRatio : MonoBehaviour
{
    void Start()
    {
        Camera cam = GetComponent<Camera>();
        cam.aspect = 360.0F / 576.0F;
    }
}
