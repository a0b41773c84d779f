using UnityEngine;

public class KillMonsterBox : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("MonsterBallKnock"))
        {
            // Objects tagged MonsterBallKnock must have a Monster on themselves or on a child.
            Monster monster = col.gameObject.GetComponentInChildren<Monster>();
            monster.GotHit();


        }
    }
}
