/*
 * Glides its object between a rest position and StartPosition with eased motion. StartMove records
 * the rest position, places the object at one end and sets the other end as the goal. Update then
 * covers a fraction of the remaining distance each frame and calls StopMove on arrival, which can
 * snap the object back to rest or hide it.
 */
using UnityEngine;

public class SlowMoveEffect : MonoBehaviour
{
	public float MoveSpeed = 8.1f;
	public Vector3 StartPosition;
	private Vector3 _destinationPosition;
	private bool _moving;
	private bool _invertMove;
	private Vector3 _togoPosition;
	private bool _hideOnFinish;

	public bool IsMoving
	{
		get
		{
			return _moving;
		}
	}

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
		if (_moving && gameObject.transform.position != _togoPosition)
		{
			// Lerp by MoveSpeed×deltaTime covers a share of what is left each frame: at 60 fps
			// with 8.1 that share is about 0.135, so the motion slows near the goal.
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, _togoPosition, MoveSpeed*Time.deltaTime);

			// Only x and y are compared, so z has no effect on arrival.
			if (Mathf.Approximately(gameObject.transform.position.y, _togoPosition.y))
			{
				if (Mathf.Approximately(gameObject.transform.position.x, _togoPosition.x))
				{
					StopMove();
				}
			}
		}
	}

	public void StopMove()
	{
		_moving = false;

		// In invert mode the object travelled from rest to StartPosition, so here it jumps back to
		// rest.
		if (_invertMove)
			gameObject.transform.position = _destinationPosition;

		if (_hideOnFinish)
			gameObject.SetActive(false);
	}

	public void StartMove(bool hideOnFinish, bool invertMove)
	{
		_invertMove = invertMove;
		_hideOnFinish = hideOnFinish;

		// The rest position is captured only when idle, so restarting mid-move keeps the original
		// rest point rather than the half-way spot.
		if (!_moving)
			_destinationPosition = gameObject.transform.position;

		gameObject.transform.position = _invertMove ? _destinationPosition : StartPosition;
		_togoPosition = _invertMove ? StartPosition : _destinationPosition;

		_moving = true;
	}
}
