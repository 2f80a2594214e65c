/*
 * Pulses a Text component's alpha between 0.6 and 0.8, keeping the colour read in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

    public class PingPongTextAlpha : MonoBehaviour
    {
        private Color assetColor;
        private Text assetText;

        void Awake()
        {
            assetColor = transform.GetComponent<Text>().color;
            assetText = transform.GetComponent<Text>();
        }

        // Update is called once per frame
        void Update()
        {
            PingPongAssetAlpha();
        }

        private void PingPongAssetAlpha()
        {
            // At the 0.2 rate a full cycle takes 2 seconds of real time.
            assetColor.a = Mathf.PingPong(Time.realtimeSinceStartup * .2f, 0.2f) - 0.2f + 0.8f;
            assetText.color = assetColor;
        }
    }
