/*
 * Shows a gem count as four zero-padded digits; UpdateGemsText also restarts a shrink animation,
 * LoadGemsText only sets text, and an animation event hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemsIndicator : MonoBehaviour
{
    public Text gemsText;
    public Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        gemsText = GetComponentInChildren<Text>();
    }


    public void UpdateGemsText(int gemsNo)
    {
        // For example, 42 shows as "0042".
        gemsText.text = gemsNo.ToString("0000");
        anim.Play("gameUI_text_shrink", -1, 0f);
    }


    public void LoadGemsText(int gemsNo)
    {
        gemsText.text = gemsNo.ToString("0000");
    }


    //animation end
    public void FadeOutComplete()
    {
        gameObject.SetActive(false);
    }

}
