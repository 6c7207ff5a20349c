/*
 * Holds the latest stick direction parsed from an "x,y" string and forwards skill and attack
 * button events to their UI handlers, ignoring clicks and presses during a drama. The static
 * Instance is set in Awake and cleared in OnDestroy.
 */
using System;
using UnityEngine;

/// <summary>
/// 遥感绑定器
/// </summary>
public class IcStickBinder : MonoBehaviour
{
	public IcFightSkillUI skill0;
	public IcFightSkillUI skill1;
	public IcFightSkillUI skill2;
	public IcAttackOp attack;
	public UIButtonColor atkBtnColor;

	char[] splitter = new char[] { ',' };

	private static IcStickBinder sInstance;
	public static IcStickBinder Instance { get { return sInstance; } }

	private Vector2 _direction = Vector2.zero;

	public void SetDirection(string dir)
	{
		if (string.IsNullOrEmpty(dir))
		{
			return;
		}

		string[] pos = dir.Split(this.splitter);
		float x, y;
		// Only exactly two numbers are accepted: "0.5,-1" sets (0.5, -1), while anything else
		// keeps the previous direction.
		if (null != pos && pos.Length == 2 && float.TryParse(pos[0], out x) && float.TryParse(pos[1], out y))
		{
			this._direction.x = x;
			this._direction.y = y;
		}
	}

	public Vector2 GetDirection()
	{
		return _direction;
	}

	void Awake()
	{
		sInstance = this;
	}

	void OnDestroy()
	{
		sInstance = null;
	}

	void OnClickSkill0()
	{
        if (CGameWorld.GetApp().IsDrama())
        {
            return;
        }

		if (skill0 != null)
		{
			skill0.OnClick();
		}
	}

	void OnClickSkill1()
	{
        if (CGameWorld.GetApp().IsDrama())
        {
            return;
        }

		if (skill1 != null)
		{
			skill1.OnClick();
		}
	}

	void OnClickSkill2()
	{
        if (CGameWorld.GetApp().IsDrama())
        {
            return;
        }

		if (skill2 != null)
		{
			skill2.OnClick();
		}
	}

	void OnPressAttack()
	{
        if (CGameWorld.GetApp().IsDrama())
        {
            return;
        }

		if (attack != null)
		{
			attack.OnPressButton();
		}
	}

	void OnReleaseAttack()
	{
		// Release is not blocked by a drama, so a press made before one can still end.
		if (attack != null)
		{
			attack.OnReleaseButton();
		}
	}
}
