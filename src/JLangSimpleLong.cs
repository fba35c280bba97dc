/*
 * Sets a sibling UI Text to its localized long pair once at Start, then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class JLangSimpleLong : MonoBehaviour
{
    public JLang.LongData data;
    void Start ()
    {
        string result = data.ToStr ();

        if (GetComponent<Text> ())
        {
            GetComponent<Text> ().text = result;
        }
        Destroy (this);
    }
}
