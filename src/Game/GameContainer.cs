/*
 * Holds the scene parents for enemies, bullets and effects behind a static Instance set in Awake.
 */
using UnityEngine;

namespace Game {
/// <summary>
/// Order -1 runs this Awake before scripts at the default order, so Instance is set before they
/// read it.
/// </summary>
[DefaultExecutionOrder(-1)]
public class GameContainer : MonoBehaviour {
    public static GameContainer Instance;
    public                 GameObject       enemyContainer;
    public                 GameObject       bulletContainer;
    public                 GameObject       effectContainer;

    

    public void Awake() {
        Instance = this;
    }
}
}
