/*
 * Keeps the most recently awoken HomeScene reachable through home, along with its state.
 */
using UnityEngine;

public class HomeScene : MonoBehaviour
{
    public static HomeScene home;
    public Configurations.State state = Configurations.State.NOTHING;

    void Awake()
    {
        home = this;
    }
}
