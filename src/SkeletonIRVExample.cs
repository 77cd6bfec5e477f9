/*
 * Reports false only when Unity finds the network not reachable.
 */
using UnityEngine;

public class SkeletonIRVExample
{
    public static bool HasInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
