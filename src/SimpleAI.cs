using UnityEngine;

/// <summary>
/// Flies an enemy plane in from above the screen to a spot inside area, then moves it from spot
/// to spot there. State None holds it still.
/// </summary>
public class SimpleAI : MonoBehaviour
{
	public enum AIState
	{
		None,
		Enter,
		Wander
	}

	/// <summary>
	/// The part of the screen the plane keeps to once it has flown in.
	/// </summary>
	public Rect area = new Rect(-25, 10, 50, 30);
	public float startY = 70;
	public float enterSpeed = 30;
	public float wanderSpeed = 6;

	private AIState state = AIState.None;
	private bool entered;
	private Vector3 target;
	private Transform tran;

	void Awake()
	{
		tran = transform;
	}

	void OnSpawned()
	{
		float z = tran.position.z;
		// Each plane of a wave gets its own depth, so overlapping planes draw in a fixed order.
		if (Application.loadedLevelName.Equals("Main"))
		{
			z = GameControl.instance.GetPlaneZ();
		}
		float x = Random.Range(area.xMin, area.xMax);
		tran.position = new Vector3(x, startY, z);
		target = new Vector3(x, Random.Range(area.yMin, area.yMax), z);
		entered = false;
		state = AIState.Enter;
	}

	public void SetState(AIState newState)
	{
		state = newState;
	}

	/// <summary>
	/// Goes back to moving: on to its spot if it has not arrived yet, else about the area.
	/// </summary>
	public void ResetState()
	{
		state = entered ? AIState.Wander : AIState.Enter;
	}

	void Update()
	{
		switch (state)
		{
		case AIState.Enter:
			if (MoveToTarget(enterSpeed))
			{
				entered = true;
				state = AIState.Wander;
				NextTarget();
			}
			break;
		case AIState.Wander:
			if (MoveToTarget(wanderSpeed))
			{
				NextTarget();
			}
			break;
		}
	}

	bool MoveToTarget(float speed)
	{
		tran.position = Vector3.MoveTowards(tran.position, target, speed * Time.deltaTime);
		return tran.position == target;
	}

	void NextTarget()
	{
		target = new Vector3(Random.Range(area.xMin, area.xMax), Random.Range(area.yMin, area.yMax), tran.position.z);
	}
}
