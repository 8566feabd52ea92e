/*
 * Plays a dialog cutscene. ShowDialog stores the dialog, swaps the main canvas for the cutscene
 * camera and objects, and prints the first phrase after 1.5 s. Each phrase key is looked up in
 * CutsceneData, and its localized text is typed letter by letter while a voice clip plays; each
 * nextBtn click advances one key. After the last key the talk animation stops, the cutscene hides
 * and the main canvas returns 1.5 s later. The box text always ends in a cursor character, which
 * CursorBlink toggles and typing inserts before.
 */
using System.Collections;
using System.Linq;
using Velnotia;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class CutSceneController : MonoBehaviour
{
    private const float CursorBlinkTime = 0.5f;

    /// <summary>
    /// "OnShowCutsCene" differs in case from the hide trigger ("OnHideCutScene"). The hash has to match
    /// the Animator parameter name exactly.
    /// </summary>
    private static readonly int OnShowCutSceneTrigger = Animator.StringToHash("OnShowCutsCene");
    private static readonly int OnHideCutSceneTrigger = Animator.StringToHash("OnHideCutScene");

    private static readonly int OnStartTalkTrigger = Animator.StringToHash("StartTalk");
    private static readonly int OnStopTalkTrigger = Animator.StringToHash("EndTalk");

    private static readonly int IsTalkingVar = Animator.StringToHash("IsTalking");

    public static CutSceneController I;
    public static System.Action OnDialogEnded;
    public static System.Action OnDialogStarted;

    public Animator animator;
    public Animator masterAnimator;
    public Canvas mainCanvas;
    public GameObject textBoxObj;
    public Text boxText;
    public CutsceneData data;
    public Button nextBtn;
    public Camera RenderCamera;
    public GameObject master;

    private AudioSource _source;
    private Coroutine _currentWriter;
    private CutSceneDialog _dialog;
    /// <summary>
    /// Position in _dialog.phraseKeys of the phrase on screen. ShowDialog sets it to -1 so the
    /// first PrintNextPhrase moves to 0.
    /// </summary>
    private int _phraseIndex;

    private Coroutine _enableCanvasRoutine;
    private Coroutine _firstPhraseCoroutine;

    private void Awake()
    {
        I = this;
    }

    private void Start()
    {
        _source = GetComponent<AudioSource>();
        // Adds the cursor slot. CursorBlink and AddLetter both read the last character, so the
        // text must never be empty.
        boxText.text += ' ';
        nextBtn.onClick.AddListener(DialogClicked);
        StartCoroutine(CursorBlink());
    }

    private void ShowCutScene()
    {
        nextBtn.interactable = true;

        // Stops a pending restore so that a dialog started within 1.5 s of the last hide is not
        // switched back to the main canvas.
        if (_enableCanvasRoutine != null)
        {
            StopCoroutine(_enableCanvasRoutine);
            _enableCanvasRoutine = null;
        }

        master.gameObject.SetActive(true);
        mainCanvas.enabled = false;
        animator.transform.parent.gameObject.SetActive(true);
        RenderCamera.gameObject.SetActive(true);

        animator.SetTrigger(OnShowCutSceneTrigger);

        if (OnDialogStarted != null)
        {
            OnDialogStarted();
        }
    }

    private void HideCutScene()
    {
        nextBtn.interactable = false;
        textBoxObj.SetActive(false);

        animator.SetTrigger(OnHideCutSceneTrigger);
        _enableCanvasRoutine = StartCoroutine(ShowMainCanvas());
    }

    /// <summary>
    /// Reverses ShowCutScene's toggles only after 1.5 s, which leaves the cutscene objects active
    /// while the hide trigger plays.
    /// </summary>
    private IEnumerator ShowMainCanvas()
    {
        yield return new WaitForSeconds(1.5f);
        master.gameObject.SetActive(false);
        mainCanvas.enabled = true;
        animator.transform.parent.gameObject.SetActive(false);
        RenderCamera.gameObject.SetActive(false);
        _enableCanvasRoutine = null;
    }

    private void DialogClicked()
    {
        GlobalAudioManager.PlaySound("click");
        // Cuts the current voice clip so a skipped phrase does not overlap the next one.
        _source.Stop();
        PrintNextPhrase();
    }

    private void PrintNextPhrase()
    {
        // Stops the first-phrase delay. Otherwise a click during the 1.5 s wait would let that
        // coroutine advance the index a second time.
        if (_firstPhraseCoroutine != null)
        {
            StopCoroutine(_firstPhraseCoroutine);
        }

        // With three keys the index runs 0, 1, 2, and a click at 2 ends the dialog. An empty array
        // gives -1 == -1 on the first call, so the dialog ends without a phrase.
        if (_phraseIndex == _dialog.phraseKeys.Length - 1)
        {
            DialogOver();
            return;
        }

        ++_phraseIndex;
        ShowDialogPhrase(_dialog.phraseKeys[_phraseIndex]);
    }

    private void DialogOver()
    {
        StopTalkAnim();
        HideCutScene();
        if (OnDialogEnded != null)
        {
            OnDialogEnded();
        }
    }

    private void StartTalkAnim()
    {
        masterAnimator.SetTrigger(OnStartTalkTrigger);
        masterAnimator.SetBool(IsTalkingVar, true);
    }

    private void StopTalkAnim()
    {
        masterAnimator.SetTrigger(OnStopTalkTrigger);
        masterAnimator.SetBool(IsTalkingVar, false);
    }

    private void ShowDialogPhrase(string key)
    {
        if (data == null)
        {
            Debug.LogError("CutSceneController: no data object");
            return;
        }

        // The first entry with the key wins. An unknown key only logs, and the index has still
        // moved on.
        var phrase = data.data.FirstOrDefault(t => t.phraseKey == key);
        if (phrase != null)
        {
            PrintText(phrase);
        }
        else
        {
            Debug.LogError("Phrase [" + key + "] not found");
        }
    }

    private void PrintText(PhraseData data)
    {
        textBoxObj.gameObject.SetActive(true);
        StartTalkAnim();

        // Stops the previous typing so two phrases never write into the box at once.
        if (_currentWriter != null)
        {
            StopCoroutine(_currentWriter);
        }

        _currentWriter = StartCoroutine(PrintTextRoutine(data));

        PlayPhrase(data); 
    }

    private IEnumerator PrintTextRoutine(PhraseData data)
    {
        boxText.text = " ";
        var text = ScriptLocalization.Get(data.phraseKey);
        // Spreads the typing over the clip: 40 characters with audioLength 4 pause 0.1 s per
        // letter, so the text finishes with the voice.
        var letterPauseTime = data.audioLength / text.Length;
        var letterPause = new WaitForSeconds(letterPauseTime);
        foreach (char c in text)
        {
            AddLetter(c);
            yield return letterPause;
        }

        OnPrintOver();
    }

    private IEnumerator PrintColoredTextRoutine(PhraseData data)
    {
        boxText.text = " ";

        var text = ScriptLocalization.Get(data.phraseKey);
        var letterPauseTime = data.audioLength / text.Length;
        var letterPause = new WaitForSeconds(letterPauseTime);
        var i = 0;
        while (i < text.Length)
        {
            if (text[i] == '<' && text[i + 1] == 'c')
            {
                var colorBlock = text[i].ToString();

                do
                {
                    i++;
                    colorBlock = colorBlock + text[i];
                } while (text[i] != '>');

                colorBlock += "</color>";
                i++;

                boxText.text += colorBlock;
            }

            AddLetterAtIndex(text[i], i);

            if (text[i] == '<' && text[i + 1] == '/')
            {
                i += "</color>".Length;
            }
            else
            {
                i++;
            }

            yield return letterPause;
        }

        OnPrintOver();
    }

    private void OnPrintOver()
    {
        StopTalkAnim();
    }

    /// <summary>
    /// Runs for the object's lifetime from Start, flipping the last character between space and
    /// underscore every CursorBlinkTime seconds. Because AddLetter keeps that character last, the
    /// blinking continues during typing.
    /// </summary>
    private IEnumerator CursorBlink()
    {
        var cursorDelay = new WaitForSeconds(CursorBlinkTime);
        while (true)
        {
            var last = boxText.text[boxText.text.Length - 1];
            if (last == ' ')
            {
                last = '_';
            }
            else
            {
                last = ' ';
            }

            var newText = boxText.text.Substring(0, boxText.text.Length - 1);
            newText += last;

            boxText.text = newText;
            yield return cursorDelay;
        }
        
    }

    /// <summary>
    /// Inserts c before the cursor character, so "Hi_" with 'x' becomes "Hix_".
    /// </summary>
    private void AddLetter(char c)
    {
        var last = boxText.text[boxText.text.Length - 1];

        var newText = boxText.text.Substring(0, boxText.text.Length - 1);
        newText += c;
        newText += last;

        boxText.text = newText;
    }

    private void AddLetterAtIndex(char c, int index)
    {
        var original = boxText.text;
        boxText.text = original.Insert(index, c.ToString());
        boxText.text += ' ';
    }

    public void ShowDialog(CutSceneDialog dialog)
    {
        _dialog = dialog;
        _phraseIndex = -1;
        ShowCutScene();
        _firstPhraseCoroutine = StartCoroutine(ShowFirstPhrase());
    }

    private IEnumerator ShowFirstPhrase()
    {
        yield return new WaitForSeconds(1.5f);
        PrintNextPhrase();
    }

    private void PlayPhrase(PhraseData phrase)
    {
        // The Russian clip is used for the "ru" and "uk" codes and the English one otherwise. A
        // null clip leaves the text typing silently.
        var lang = LocalizationManager.CurrentLanguageCode;

        if (string.Equals(lang, "ru") || string.Equals(lang, "uk"))
        {
            PlayPhrase(phrase.audioRu);
        }
        else
        {
            PlayPhrase(phrase.audioEn);
        }
    }

    private void PlayPhrase(AudioClip c)
    {
        if (c == null)
        {
            return;
        }

        _source.clip = c;
        _source.Play();
    }
}
