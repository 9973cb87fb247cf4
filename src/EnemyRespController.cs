/*
 * Serializable spawn data: count ranges, a vehicle object and spawn points, grouped into survival
 * waves that each carry a Time value.
 */
using UnityEngine;

public class EnemyRespController : MonoBehaviour {

    [System.Serializable]
    public class EnemyRespCount
    {
        public int MinCount, MaxCount;
        public GameObject Vehicles;
        public EnemyRespPoint[] RespPoints;
    }

    [System.Serializable]
    public class SurvivalWave
    {
        public EnemyRespCount[] EnemyResp;
        public float Time;
    }
}
