using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the button's look on Awake from GameManager progress. level_no must already be set before
/// Awake runs.
/// </summary>
public class Level_Button : MonoBehaviour
{
    public GameManager gameManager;
    public LevelSelectionManager levelSelectionManager;
    public GameSoundManager gameSoundManager;

    public GameObject star_object;
    public Button myButton;
    public Image star_image;
    public Image button_image;
    public Sprite star_0, star_1, star_2, star_3, locked, locked_snow;

    public int level_no;
    public bool unlocked;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        levelSelectionManager = FindObjectOfType<LevelSelectionManager>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();
        star_image = transform.Find("Star").GetComponent<Image>();
        star_object = transform.Find("Star").gameObject;
        button_image = GetComponent<Image>();
        myButton = GetComponent<Button>();

        // If owned level is bigger than or equal to the this object's level's level number,
        if (gameManager.levelsUnlocked >= level_no)
        {
            unlocked = true;
            myButton.interactable = true;
            // A star count outside 0 to 3 leaves the prefab's star sprite as it is.
            switch(gameManager.GetStarsLevel(level_no))
            {
                case 0:
                    star_image.sprite = star_0;
                    break;
                
                case 1:
                    star_image.sprite = star_1;
                    break;
                
                case 2:
                    star_image.sprite = star_2;
                    break;

                case 3:
                    star_image.sprite = star_3;
                    break;
            }
        }
        // If owned level isn't bigger than this object's level's level number,
        else
        {           
            star_object.SetActive(false);
            myButton.interactable = false;

            // If level number is smaller than 20, this is grassland level.
            if(level_no <= 20f)
            {
                button_image.sprite = locked;
            }
            // If level number is smaller than 40, this is snow level.
            else if (level_no <= 40f)
            {
                button_image.sprite = locked_snow;
            }
            else
            {
                button_image.sprite = locked;
            }
        } 
    }

    // If player presses the button,
    public void ButtonPressed()
    {
        // Play button sound
        if(gameManager.IsSoundEnabled)
        {
            gameSoundManager.Play("buttonClicked");
        }
        
        // This level is selected.
        levelSelectionManager.levelToLoad = level_no.ToString();

        // This level is loaded.
        levelSelectionManager.LoadLevelPressed();
    }
}
