using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class ScrollManager : MonoBehaviour
{
	public static ScrollManager ins;

	public int maxCreatureCnt;
	#region Pararmeters
	/// <summary> Moved distance along the z-axis since game started </summary>
	[ReadOnly]
	public float distZ; //z거리
	[ReadOnly]
	public float lastCreatureSpawnDistZ;
	float lastIdx = -1;

	[SerializeField]
	Transform camTr;
	[SerializeField]
	float unitSizeZ;
	[SerializeField]
	ParticleSystem ptc_speedFx;

	[SerializeField]
	List<Scroll.Unit> units;
	[SerializeField]
	List<Scroll.CreatureInfo> creatures;

	[HideInInspector]
	public Vector3 vel;
	[HideInInspector]
	public float velZR; //velZ 역수
	#endregion //Parameters

	#region Unity
	void Awake()
	{
		ins = this;
		// Chunks are centred on their span, so chunk 0 sits at -0.5 units and the one behind it at
		// -1.5 units.
		currUnitDistZ = unitSizeZ * -0.5f;
		nextUnitDistZ = unitSizeZ * -1.5f;
		for (var i = 0; i < creatures.Count; i++)
		{
			var cInfo = creatures[i];
			// Cached reciprocal, so a spawn check multiplies instead of divides; minDist must
			// differ from maxDist or this becomes infinite.
			creatures[i].minMaxDistDiffR = 1 / (cInfo.maxDist - cInfo.minDist);
		}
	}
	#endregion //Unity

	Transform currUnitIns, nextUnitIns; //스크롤 되고 있는 좌표
	float velZ_;
	float currUnitDistZ;
	float nextUnitDistZ;

	/// <summary> 스크롤 되고 있는 속도. 1/n 인 velZR도 갱신함. </summary>
	public float velZ
	{
		get
		{
			return velZ_;
		}
		set
		{
			velZ_ = value;
			velZR = 1 / velZ_;
			// The speed particles are on only above 50 units per second, either direction.
			if (Mathf.Abs(velZ_) > 50)
			{
				ptc_speedFx.gameObject.SetActive(true);
			}
			else
			{
				ptc_speedFx.gameObject.SetActive(false);
			}
		}
	}
	float t03;
	float idx;
	void Update()
	{
		float dt = Time.deltaTime;
		vel = new Vector3(0, 0, -velZ);
		distZ += velZ * dt;

		t03 += dt;
		// Difficulty and chunk checks run every 0.2 s rather than every frame.
		if (t03 > 0.2f)
		{
			t03 = 0;
			// One more creature allowed per 100 units travelled, e.g. 1200 units gives 27, capped
			// at 30.
			maxCreatureCnt = 15 + (int)(distZ * 0.01f);
			maxCreatureCnt = Mathf.Min(maxCreatureCnt, 30);
			// Chunk index: with unitSizeZ 20 and distZ 45 the index is 2; new work happens only
			// when it changes.
			idx = Mathf.Floor(distZ / unitSizeZ);
			if (idx != lastIdx)
			{
				// At least one unit needs minDistZ of 0 or less, or the list is empty at the start
				// and Random.Range indexes nothing.
				var lvCandy = units.FindAll(x => x.minDistZ <= distZ);
				var unitInfo = lvCandy[Random.Range(0, lvCandy.Count)];
				Transform tr = unitInfo.inss.Find(x => !x.gameObject.activeSelf);
				// 뒤로 넘긴 currUnitIns 계산
				if (currUnitIns)
				{
					// The current chunk is recycled once it lies more than one chunk behind the
					// index; the next one is then promoted.
					if (currUnitIns.position.z < unitSizeZ * idx - unitSizeZ * 1f)
					{
						// Deactivated, it is free again in the list of its own unit type, which
						// holds it since it was made.
						currUnitIns.gameObject.SetActive(false);
						currUnitIns = nextUnitIns;
						nextUnitIns = null;
					}
				}
				// 스크롤 시작 static unit 계산
				if (currUnitIns == null)
				{
					if (tr)
					{
						currUnitIns = tr;
						currUnitIns.gameObject.SetActive(true);
					}
					else
					{
						currUnitIns = Instantiate(unitInfo.prefab);
						unitInfo.inss.Add(currUnitIns);
					}
					// Placed at the centre of chunk idx, e.g. idx 2 and size 20 gives z 30.
					currUnitIns.position = new Vector3(0, 0, unitSizeZ * idx - unitSizeZ * 0.5f);
				}
				// 스크롤 끝 (screen 끝/start) 부분 static unit 계산
				if (nextUnitIns == null)
				{
					// Searched again because tr may already have become currUnitIns above.
					tr = unitInfo.inss.Find(x => !x.gameObject.activeSelf);
					if (tr)
					{
						nextUnitIns = tr;
						nextUnitIns.gameObject.SetActive(true);
					}
					else
					{
						nextUnitIns = Instantiate(unitInfo.prefab);
						unitInfo.inss.Add(nextUnitIns);
					}
					nextUnitIns.position = new Vector3(0, 0, unitSizeZ * (idx + 1) - unitSizeZ * 0.5f);
				}
			}
			lastIdx = idx;
		}
	}

	/// <summary> 스크롤을 감속해서 멈춤. </summary>
	public void Stop()
    {
		float initVelZ = velZ;
		// Eases velZ from its current value to 0 over 3 s.
		LeanTween.value(gameObject, (t) =>
		{
			velZ = Mathf.Lerp(initVelZ, 0, t);
		}, 0, 1f, 3f).setEaseInOutSine();
	}

	#region GetCreaturePrefab
	static System.Predicate<Transform> fl;
	static System.Predicate<Transform> fm;
	/// <summary>chanceFactor 만큼 확률에 의해 창조물을 선정함.</summary>
	public Creature GetCreaturePrefab(Creature.Type type)
	{
		float total = 0f;
		var lvCan = creatures.FindAll(
			x => x.creature.type == type
			&& x.minDist <= distZ
			&& x.maxDist >= distZ
		);
		for (int i = 0; i < lvCan.Count; i++)
		{
			var info = lvCan[i];
			// 0 at minDist and 1 at maxDist; the curve maps this to a weight.
			float timeRatio = (distZ - info.minDist) * info.minMaxDistDiffR;
			float chance = info.spawnCurve.Evaluate(timeRatio);
			// Each entry stores the running total up to and including itself, so weights 2,3,5
			// give bounds 2,5,10.
			info.chanceFactor = total + chance; //그 전 전체 크리쳐 수 더하기
			total += chance;
		}
		
		// A draw in 0..total falls into the first bound above it; with no candidates total is 0
		// and null is returned.
		var result = Random.Range(0f, total);
		for (int i = 0; i < lvCan.Count; i++)
		{
			var info = lvCan[i];
			if (result < info.chanceFactor)
				return info.creature;
		}

		return null;
	}

	#endregion //GetCreaturePrefab
}
