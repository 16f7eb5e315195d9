/*
 * A parent gate that shows a random sequence of distinct digits as localized number words and
 * checks the digits the user taps. OnEnable builds a new password, one digit for each target text,
 * and OnDisable clears any input. AddNumber adds each tapped digit to the attempt; once as many
 * digits as targets have been entered, a match clears the MultiplePetController buffer and loads
 * the parent portal, and a miss closes the popup and resets.
 */
using System.Linq;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Localization;
using RenmeVia.Helpers.ParentPortal;
using RenmeVia.Helpers.Systems;
using RenmeVia.Helpers.UI;
using PalacePets.Pets;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PalacePets.PetSelect
{
    public class AgeGate : MonoBehaviour, IParentGate
    {
        [SerializeField]
        [Header("Target Numbers")]
        private LocalizedText[] passwordTargets;
        [SerializeField]
        [Header("Input Field")]
        private Text inputTextField;

        private int currentInputIndex;
        /// <summary>
        /// Indexed by digit: digit 3 gives "three", which is used as the target's localization key.
        /// </summary>
        private string[] writtenNumbers = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
        private string password = string.Empty;
        private string passwordAttempt = string.Empty;

        public bool IsParent()
        {
            // Both values are digit strings built the same way, so a plain string comparison
            // checks the full sequence.
            if (passwordAttempt == password)
            {
                Debug.Log("Correct Password");
                AnalyticsHelper.LogNavigationAction("age_gate", null, "purchase", null);
                return true;
            }
            else
            {
                Debug.Log("Incorrect Password");
                return false;
            }
        }

        public virtual void Reset()
        {
            inputTextField.text = string.Empty;
            passwordAttempt = string.Empty;
            currentInputIndex = 0;
        }

        public void SetPasswordText()
        {
            password = string.Empty;
            passwordAttempt = string.Empty;
            // E.g. with three targets and digits {7, 2, 5}, the keys become seven, two and five,
            // and the password becomes "725".
            int[] generatedRandomPassword = GenerateNonRepeatingPassword();
            for (int i = 0; i < passwordTargets.Length; i++)
            {
                // A target whose text object has not been fetched yet gets it loaded first, so the
                // next line has a Text to clear.
                if (passwordTargets[i].TextObject == null)
                {
                    passwordTargets[i].LazyLoadTextObject();
                }
                passwordTargets[i].TextObject.text = string.Empty;
                passwordTargets[i].SetKey(writtenNumbers[generatedRandomPassword[i]]);
                password += generatedRandomPassword[i].ToString();
            }
        }

        public void AddNumber(int number)
        {
            currentInputIndex++;
            passwordAttempt += number.ToString();
            inputTextField.text += string.Format(" {0} ", number.ToString());
            // The check runs only when the attempt reaches the password's length, so a shorter
            // attempt is never judged.
            if (currentInputIndex == passwordTargets.Length)
            {
                if (IsParent())
                {
                    OnIsParent();
                }
                else
                {
                    PopupController.Instance.ClosePopUp();
                    Reset();
                }
            }
        }

        public virtual void OnIsParent()
        {
            MultiplePetController.Instance.ClearBuffer();
            Management.SceneManager.LoadParentPortal();
        }

        private int[] GenerateNonRepeatingPassword()
        {
            System.Random r = new System.Random();

            int[] generatedRandomPassword = new int[passwordTargets.Length];
            int[] numbers = new int[10] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            // Sorting the ten digits by random keys shuffles them, and taking the first few keeps
            // them distinct; there must be no more than ten targets, or the copy below goes out of
            // range.
            int[] shuffledNumbers = numbers.OrderBy(item => r.Next()).ToArray();

            for (int i = 0; i < passwordTargets.Length; i++)
            {
                generatedRandomPassword[i] = shuffledNumbers[i];
            }

            return generatedRandomPassword;
        }

        private void OnEnable()
        {
            SetPasswordText();
        }

        private void OnDisable()
        {
            Reset();
        }
    }
}
