/*
 * Spawns vehicle traffic along one lane while the road is active. Place reads a speed rate from
 * freeParam3. OnActivate starts, when that rate is positive, a repeating spawn loop and a one-off
 * batch of vehicles already spread along the lane. OnDeactivate stops the loop before the base
 * deactivation clears obstacles on the road.
 */
using System;
using System.Collections;

using Dralavel;
using UnityEngine;

public class BilliardsCarRoad : BilliardsRoad
{
	protected override void Awake()
	{
		base.Awake();
		// The cached level number picks the vehicle mix in PutObstacle.
		this.currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.ShownCurrentLevel;
	}

	protected override void Place(LevelTable.Floor floorInfo)
	{
		base.Place(floorInfo);
		this.speedRate = floorInfo.freeParam3;
	}

	protected override void OnActivate()
	{
		base.OnActivate();
		// A rate of zero or below means this road gets no traffic.
		if (this.speedRate <= 0f)
		{
			return;
		}
		this.obstacleCor = base.StartCoroutine(this.SpawnObstacle());
		base.StartCoroutine(this.PutFirstObstacle());
	}

	protected override void OnDeactivate()
	{
		if (this.obstacleCor != null)
		{
			base.StopCoroutine(this.obstacleCor);
		}
		base.OnDeactivate();
	}

	/// <summary>
	/// After a 0.3 to 1 second delay, it adds a vehicle at the lane end every 1.1 to 2.2 seconds
	/// until isCrash is set.
	/// </summary>
	protected IEnumerator SpawnObstacle()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 1f));
		while (!this.isCrash)
		{
			Vector3 spawnPos = base.GetMaxPos(this.isRightStraight, false);
			this.PutObstacle(spawnPos, this.isRightStraight);
			yield return new WaitForSeconds(UnityEngine.Random.Range(1.1f, 2.2f));
		}
		yield break;
	}

	protected IEnumerator PutFirstObstacle()
	{
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		if (this.speedRate <= 0f)
		{
			yield break;
		}
		// The int form of Range excludes its max, giving 1 to 3 vehicles. Offsets add up along
		// Forward; for example, steps of 12, 15 and 8 put them at 12, 27 and 35.
		int count = UnityEngine.Random.Range(1, 4);
		Vector3 spawnPos = base.GetMaxPos(this.isRightStraight, false);
		for (int i = 0; i < count; i++)
		{
			spawnPos += this.Forward * UnityEngine.Random.Range(8f, 20f);
			this.PutObstacle(spawnPos, this.isRightStraight);
			yield return null;
		}
		yield break;
	}

	private void PutObstacle(Vector3 spawnPos, bool isRight)
	{
		// Below level 30 the mix is taxi 30%, car 45% and bus 25%. From level 30 on it is taxi
		// 25%, car 40% and bus 35%. Each vehicle travels (laneLength + LengthBuffer) * 3.3.
		float roll = UnityEngine.Random.value;
		if (this.currentLevel < 30)
		{
			if (roll < 0.3f)
			{
				this.SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight, (this.laneLength + LengthBuffer) * 3.3f, this.speedRate);
			}
			else if (roll < 0.75f)
			{
				this.SpawnObstacle(SpawnerType.Car, spawnPos, isRight, (this.laneLength + LengthBuffer) * 3.3f, this.speedRate);
			}
			else
			{
				this.SpawnObstacle(SpawnerType.Bus, spawnPos, isRight, (this.laneLength + LengthBuffer) * 3.3f, this.speedRate);
			}
		}
		else if (roll < 0.25f)
		{
			this.SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight, (this.laneLength + LengthBuffer) * 3.3f, this.speedRate);
		}
		else if (roll < 0.65f)
		{
			this.SpawnObstacle(SpawnerType.Car, spawnPos, isRight, (this.laneLength + LengthBuffer) * 3.3f, this.speedRate);
		}
		else
		{
			this.SpawnObstacle(SpawnerType.Bus, spawnPos, isRight, (this.laneLength + LengthBuffer) * 3.3f, this.speedRate);
		}
	}

	private int currentLevel;
	protected Coroutine obstacleCor;
	protected float speedRate = 1f;
}
