using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Breakable box that may drop one pickup when destroyed.
/// </summary>
public class Box : Obstacle
{
    [SerializeField]
    private List<Content> contents;


    //================================================================================
    // Function
    //================================================================================

    protected override void Awake()
    {
        // 상위 클래스인 Obstacle의 Awake 함수를 호출하고, rg의 maxAngularVelocity를 30으로 설정합니다

        base.Awake();

        // Raised from Unity's default cap so the box can spin faster when hit.
        rg.maxAngularVelocity = 30;
    }

    public override void OnDestoryThis()
    {
        // 박스가 파괴될 때 실행되는 메서드입니다
        // 내용물을 순서대로 확인하여 확률에 당첨된 첫 번째 픽업을 박스 위치에 생성합니다

        for (int i = 0; i < contents.Count; i++)
        {
            // 0~1 사이의 난수
            float rand = UnityEngine.Random.Range(0f, 1f);

            // Each entry gets a new roll, so chances add up down the list; the chance for entry i
            // is (1 - earlier misses) times chanceStack, and only the first hit drops.
            if (rand < contents[i].chanceStack)
            {
                PoolManager.ins.GetObjectFromPool(contents[i].pickup.tr, tr.position, Quaternion.identity);
                break;//for문을 끝낸다.
            }
        }

        base.OnDestoryThis();
    }

    //================================================================================
    // Static Class
    //================================================================================

    [System.Serializable]
    public class Content
    {
        public Pickup pickup;
        public float chanceStack;
        /// <summary>
        /// Not read by this class; only one pickup is ever spawned.
        /// </summary>
        public int maxQuantity = 1;
    }
}
