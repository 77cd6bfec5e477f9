/*
 * Posts the current level number as the score to /me/scores, logging the error or else the raw
 * reply.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace GS
{
    public class FBManager : MonoBehaviour
    {
        public void PostScore()
        {
            var score = new Dictionary<string, string> { { "score", GameSetting.Num_Levels.ToString() } };
            FB.API("/me/scores", HttpMethod.POST, result => Debug.Log("PostScore: " + (result.Error ?? result.RawResult)), score);
        }
    }
}
