/*
 * Builds a scrollable grid of skin buttons from SkinsConfig.SkinsData, NumberOfButtonsInTab per
 * row, and tracks which button is selected. Press highlights the button with the given index and
 * shows that skin's localized name. Disabling the window dims every button, clears the name and
 * notifies SkinManager. Subclasses supply the static instance that their buttons call back into.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia.Skins
{
    public abstract class AbstractChangeColorController : MonoBehaviour
    {
        public const int NumberOfButtonsInTab = 2;
        public const float ButtonScale = 0.7f;

        [Header("Prefabs")]
        public GameObject TabPrefab;
        public AbstractChangeSkinButtonController ButtonPrefab;

        public GameObject ScrollArea;
        public Localize SkinNameLocalize;

        private readonly List<AbstractChangeSkinButtonController> _buttons = new List<AbstractChangeSkinButtonController>();

        /// <summary>
        /// Buttons are created here, so a Press call before Start finds no buttons to update.
        /// </summary>
        private void Start()
        {
            Init();
        }

        /// <summary>
        /// Each button compares the index with its own, and Init gives every button a distinct
        /// index, so at most one match updates the label.
        /// </summary>
        public void Press(int index)
        {
            foreach (var button in _buttons)
            {
                var isActive = button.SetGlowState(index);
                if (isActive)
                {
                    ChangeLableSkinName(index);       
                }
            }
        }

        /// <summary>
        /// -1 matches no button index, so every button is dimmed.
        /// </summary>
        private void OnDisable()
        {
            foreach (var button in _buttons)
            {
                button.SetGlowState(-1);
            }

            SkinManager.Instance.OnModifyWindowClose();
            SkinNameLocalize.GetComponent<UnityEngine.UI.Text>().text = string.Empty; 
        }

        private void Init()
        {
            // Ceiling division: 5 skins at 2 per row gives (5 + 1) / 2 = 3 rows.
            int numberOfRows = (SkinsConfig.SkinsData.Count + NumberOfButtonsInTab - 1) / NumberOfButtonsInTab;
            for (int i = 0; i < numberOfRows; i++)
            {
                var tab = Instantiate(TabPrefab);
                // Assigning the parent keeps the world transform, so the local scale is set again
                // right after.
                tab.transform.parent = ScrollArea.gameObject.transform;
                tab.transform.localScale = Vector3.one;
    
                for (int j = 0; j < NumberOfButtonsInTab; j++)
                {
                    var currentNumber = i * NumberOfButtonsInTab + j;
                    // Slots past the end are skipped, so in the 5-skin example the third row holds
                    // one button.
                    if (currentNumber >= SkinsConfig.SkinsData.Count)
                    {
                        continue;
                    }
                    var currentColorBtn = Instantiate(ButtonPrefab);
                    currentColorBtn.transform.parent = tab.gameObject.transform;
                    currentColorBtn.transform.localScale = new Vector3(ButtonScale, ButtonScale, ButtonScale);
                    currentColorBtn.SetUp(currentNumber, SkinsConfig.SkinsData[currentNumber].Image, SkinsConfig.SelectedUIBtn); 
                    _buttons.Add(currentColorBtn);
                }
            }
        }

        private void ChangeLableSkinName(int index)
        {
            SkinNameLocalize.SetTerm(SkinsConfig.SkinsData[index].SkinNameKey);
        }
    }
}
