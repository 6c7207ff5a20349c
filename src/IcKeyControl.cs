/*
 * Reads WASD or arrow keys into a normalized eight-way movement direction, returning zero during a
 * drama. For a short time after all keys are released, it keeps returning the last direction.
 */
using UnityEngine;

/// <summary>
/// 键盘输入
/// </summary>
public class IcKeyControl
{
	//方向定义(y*10+x)
	const int Up = -1;
	/// <summary>
	/// Vertical keys add plus or minus 1 and horizontal keys plus or minus 10, so each key
	/// combination gives a distinct sum; opposite keys cancel, so W+S is 0 and W+A+S is -10, read
	/// as Left.
	/// </summary>
	const int Down = 1;
	const int Left = -10;
	const int Right = 10;

	static Vector2 _prevDirection = Vector2.zero;

	/// <summary>
	/// 获得上次遥感的方向(用于无限跳跃)
	/// </summary>
	static float _time = 0;
	public static Vector2 direction
	{
		get
		{
            if (CGameWorld.GetApp().IsDrama())
            {
                return Vector2.zero;
            }

			int dir = 0;
			bool isKeyDown = false;
			//玩家移动
			if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
			{
				isKeyDown = true;
				dir += Up;
			}
			if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
			{
				isKeyDown = true;
				dir += Left;
			}
			if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
			{
				isKeyDown = true;
				dir += Down;
			}
			if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
			{
				isKeyDown = true;
				dir += Right;
			}
			//检查方向
			Vector2 direction;
			switch (dir)
			{
				case Up: direction = new Vector2(0, 1); break;//上
				case Left: direction = new Vector2(-1, 0); break;//左
				case Right: direction = new Vector2(1, 0); break;//右
				case Down: direction = new Vector2(0, -1); break;//下
				//优先处理垂直方向(即斜线算垂直方向)
				case Up + Left: direction = new Vector2(-1, 1); break;//左上
				case Up + Right: direction = new Vector2(+1, 1); break;//上右
				case Down + Left: direction = new Vector2(-1, -1); break;//下左
				case Down + Right: direction = new Vector2(+1, -1); break;//右下
				// Only a sum of 0 reaches here, when no keys or only opposing keys are held.
				default: direction = Vector2.zero; break;//
			}
			//无限跳跃(如果此帧没有输入,且按键放开不超过0.2秒)
			if (!isKeyDown && _time < 0.2f && direction == Vector2.zero)
			{
				direction = _prevDirection;
				_time += Time.deltaTime;
			}
			else
			{
				_time = 0;
			}
			//缓存上次方向
			_prevDirection = direction;
			// Diagonals come out with length 1, about 0.707 on each axis.
			return direction.normalized;
		}
	}
}
