/*
 * Keeps a health bar canvas at a fixed height above its parent each frame, holding its world z and
 * zeroing its z rotation so it stays level while the parent turns.
 */
using UnityEngine;

public class HealthBarControllerScript : MonoBehaviour
{
    Transform canvasTransform;
    public float differenceY;
    float originalZ;

    float originalRotationZ;

    public bool isClone;

    void Awake()
    {
        canvasTransform = GetComponent<RectTransform>();
        // Clones skip this capture and keep the differenceY they already carry, while originalZ
        // stays at its default of zero.
        if (!isClone)
        {
            differenceY = transform.localPosition.y;
            originalZ = canvasTransform.position.z;
        }

        if (GetComponent<UnityEngine.UI.GraphicRaycaster>() != null)
        {
            Destroy(GetComponent<UnityEngine.UI.GraphicRaycaster>());
        }
    }

    void Start()
    {
        originalRotationZ = 0;
        canvasTransform.position = new Vector3(transform.parent.position.x, transform.parent.position.y + differenceY, originalZ);
    }

    void LateUpdate()
    {
        // LateUpdate runs after the parent has moved this frame, so the bar follows without a
        // frame's lag.
        canvasTransform.position = new Vector3(transform.parent.position.x, transform.parent.position.y + differenceY, originalZ);
        canvasTransform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, originalRotationZ);
    }
}
