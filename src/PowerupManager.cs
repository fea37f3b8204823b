/*
 * Places this object on one line of the powerup board and removes it 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;

public class PowerupManager : MonoBehaviour {

        
    static public PowerupManager instance = null;
    
    public static PowerupManager GetInstance
    {
        get {
            if (instance == null) {
                instance = FindObjectOfType (typeof(PowerupManager)) as PowerupManager;
                if (instance == null) {
                    return null;
                }
            }
            return instance;
        }
    }

    public int iPowerupID;

    void Awake()
    {
        // GetInstance keeps an already set instance, otherwise finds one in the scene.
        instance = GetInstance;
    }

    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
    
    }

    public void Create(int posIndex)
    {
        Vector3 targetPos = new Vector3(0f, 0f, -20f);

        
        // Even IDs lay out along a column at x 5, odd IDs along a row at y 5; both space steps
        // 48.8 units apart around index 4.5.
        if(iPowerupID % 2 == 0)
        {
            targetPos.x = 5f;
            // posIndex 0 gives y = -4.5 * 48.8 + 15 = -204.6, and posIndex 9 gives 234.6.
            targetPos.y = (posIndex - 4.5f) * 48.8f + 15f;
        }
        else
        {
            // posIndex 0 gives x = -219.6 - 8.5 = -228.1.
            targetPos.x = (posIndex - 4.5f) * 48.8f - 8.5f;
            targetPos.y = 5f;
        }

        transform.SetParent(GameBoard.GetInstance.imgPowerupBoard.transform);
        transform.localPosition = targetPos;
        transform.localScale = new Vector3(1f,1f,1f);
        
        // Started by name, so it can also be stopped by name before it removes the object.
        StartCoroutine("RemoveAction");
    }

    private IEnumerator RemoveAction()
    {
        yield return new WaitForSeconds(1.5f);
        
        Remove();
    }
    
    public void Remove()
    {
        
        Destroy(gameObject);
    }
    
    
}
