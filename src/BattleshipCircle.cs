using Battleship;
using UnityEngine;

/// <summary>
/// 战舰警报圈
/// </summary>
public class BattleshipCircle : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
