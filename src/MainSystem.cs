/*
 * Holds one shared static reference to the in-game process, null until assigned.
 */
using UnityEngine;

public static class MainSystem
{
    public static CreateInGameProcess pInGameProcess = null;
}
