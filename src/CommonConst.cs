/*
 * Integer codes for round outcomes and hands. The hand codes index GameManager's sprite arrays.
 */
using UnityEngine;

public class CommonConst : MonoBehaviour
{
    public static int WIN = 1;
    public static int LOSE = 2;
    public static int DRAW = 0;
    public static int RPS_CHOKI = 0;
    public static int RPS_GUU = 1;
    public static int RPS_PAA = 2;
}
