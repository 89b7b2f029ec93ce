/*
 * Six public strings, one per game, found through the object named allVal.
 */
using UnityEngine;

public class allval : MonoBehaviour
{
    public string laastHorse;
    public string lasta2b2;
    public string lastdice;
    public string lastsorat;
    public string lasttwelveNums;
    public string lastwheel;
}
