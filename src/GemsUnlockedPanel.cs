using UnityEngine;
using UnityEngine.UI;

public class GemsUnlockedPanel : MonoBehaviour
{
    public Text gemsText; //text displaying the number of gems unlocked
    public Image gemsImage; //image displaying the total number of gems collected
    public Sprite gems1;
    public Sprite gems2;
    public Sprite gems3;
    public Sprite gems4;
    public Sprite gems5;
    public Sprite gems6;

    /// <summary>
    /// Each threshold is an inclusive upper bound: 100 shows gems1 and 101 shows gems2. Anything
    /// above 3000 shows gems6, while zero and negative counts fall in the first band.
    /// </summary>
    public void Display(int gemsCount)
    {
        //display number of gems unlocked
        gemsText.text = gemsCount.ToString();

        //display gems collected
        if (gemsCount <= 100)
        {
            gemsImage.sprite = gems1;
        }else
        if (gemsCount <= 300)
        {
            gemsImage.sprite = gems2;
        }
        else
        if (gemsCount <= 600)
        {
            gemsImage.sprite = gems3;
        }
        else
        if (gemsCount <= 1500)
        {
            gemsImage.sprite = gems4;
        }
        else
        if (gemsCount <= 3000)
        {
            gemsImage.sprite = gems5;
        }
        else
        gemsImage.sprite = gems6;
    }

    public void CloseButtonPressed()
    {
        //function called by close button listener
        GetComponentInParent<OtherDialogsManager>().YouGotGemsFadeOut();
    }

    public void DeactivateObject()
    {
        gameObject.SetActive(false);
    }
}
