using System.Collections;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The match intro: the screen splits between the two players' spawn points, the right Senso
    /// lands first, then the left one, and the intro ends once both have landed.
    /// </summary>
    public class MatchIntroSplitscreen : MonoBehaviour
    {
        public Camera leftCamera;
        public Camera rightCamera;
        public UILabel leftNameLabel;
        public UILabel rightNameLabel;
        public GameObject leftLocalPlayerIndicator;
        public GameObject rightLocalPlayerIndicator;

        /// <summary>
        /// Each camera looks at its spawn point from this offset.
        /// </summary>
        public Vector3 cameraOffset = new Vector3(0f, 6f, -6f);
        public float readyDelay = 1.0f;
        public float endDelay = 1.0f;

        public bool leftSensoReady { get; private set; }
        public bool rightSensoReady { get; private set; }

        private int sensosLanded;

        public void SetLocalPlayer(bool localPlayerIsLeft)
        {
            leftLocalPlayerIndicator.SetActive(localPlayerIsLeft);
            rightLocalPlayerIndicator.SetActive(!localPlayerIsLeft);
        }

        public void SetPlayerNames(string leftName, string rightName)
        {
            leftNameLabel.text = leftName;
            rightNameLabel.text = rightName;
        }

        public void SetSpawnPositions(Vector3 leftSpawn, Vector3 rightSpawn)
        {
            PlaceCamera(leftCamera, leftSpawn);
            PlaceCamera(rightCamera, rightSpawn);
        }

        public void StartIntro()
        {
            sensosLanded = 0;
            leftSensoReady = false;
            rightSensoReady = false;
            gameObject.SetActive(true);
            StartCoroutine(SetReadyAfterDelay(false));
        }

        /// <summary>
        /// The first landing readies the left side; the second ends the intro.
        /// </summary>
        public void SensoLanded()
        {
            sensosLanded++;
            if (sensosLanded == 1)
            {
                StartCoroutine(SetReadyAfterDelay(true));
            }
            else if (sensosLanded == 2)
            {
                StartCoroutine(EndAfterDelay());
            }
        }

        public void EndIntro()
        {
            StopAllCoroutines();
            leftSensoReady = true;
            rightSensoReady = true;
            gameObject.SetActive(false);
        }

        private IEnumerator SetReadyAfterDelay(bool left)
        {
            yield return new WaitForSeconds(readyDelay);
            if (left)
            {
                leftSensoReady = true;
            }
            else
            {
                rightSensoReady = true;
            }
        }

        private IEnumerator EndAfterDelay()
        {
            yield return new WaitForSeconds(endDelay);
            EndIntro();
        }

        private void PlaceCamera(Camera splitCamera, Vector3 spawn)
        {
            splitCamera.transform.position = spawn + cameraOffset;
            splitCamera.transform.LookAt(spawn);
        }
    }
}
