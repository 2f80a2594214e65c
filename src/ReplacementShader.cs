/*
 * Only caches the Camera component on the same GameObject in Awake.
 */
using System.Net.Mime;
using UnityEngine;

public class ReplacementShader : MonoBehaviour
{
    private Camera cam;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }
}
