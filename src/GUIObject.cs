/*
 * Base for menu panels. Each registers itself with the shared GUI utility in Awake and loads
 * localized images in Start. When told the language changed it only sets a flag, so the refresh of
 * its child texts and images runs the next time it is enabled.
 */
using UnityEngine;

/// <summary>
/// GUI object.
/// </summary>
public class GUIObject : MonoBehaviour
{
    private bool changedLanguage = false;

    protected GUIUtil guiUtil;

    protected virtual void Awake ()
    {
        guiUtil = GUIUtil.GetInstance ();
        guiUtil.RegisterGUIObject (this);
    }
    
    protected virtual void OnEnable ()
    {
        if (changedLanguage) {
            SwtichLanguage ();
        }
    }

    protected virtual void Start ()
    {
        UpdateLocalizedImages ();
    }

    /// <summary>
    /// Notifies the language changed.
    /// </summary>
    public void NotifyLanguageChanged ()
    {
        changedLanguage = true;
    }

    /// <summary>
    /// Init text when language changed
    /// </summary>
    protected virtual void SwtichLanguage ()
    {
        changedLanguage = false;
        // GetComponentsInChildren skips inactive children by default, so only texts active at
        // enable time are refreshed.
        SpriteText[] txts = GetComponentsInChildren<SpriteText> ();
        if (txts != null && txts.Length > 0) {
            foreach (SpriteText txt in txts) {
                txt.LanguageChanged ();
            }
        }
        UpdateLocalizedImages ();
    }

    protected virtual void UpdateLocalizedImages ()
    {
    }
}
