/*
 * Holds a helper that enables or disables a button and dims its TextMeshPro labels to match.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

namespace Welmenia.UI {
	public static class Tools {

        /// <summary>
        /// Labels go to full alpha when enabled, or take the alpha of the button's disabledColor
        /// when disabled.
        /// </summary>
        public static void SetButtonState(Button button, bool state) {
            TextMeshProUGUI[] texts = button.GetComponentsInChildren<TextMeshProUGUI>();

            if (state == true) {
                button.interactable = true;
                foreach (TextMeshProUGUI text in texts)
                    text.alpha = 1.0f;
            }
                
            else {
                button.interactable = false;
                foreach (TextMeshProUGUI text in texts)
                    text.alpha = button.colors.disabledColor.a;
            }
        }
	}
}
