/*
 * Sets a sibling UI Text to its localized pair once at Start, then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class JLangSimple : MonoBehaviour
{
    public JLang.Data data;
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
