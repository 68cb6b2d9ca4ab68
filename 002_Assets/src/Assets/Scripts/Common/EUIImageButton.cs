/*
 * Makes a sprite act as a button. The sprite of target follows the enabled, pressed and normal
 * states. NGUI's OnPress and OnClick messages are passed on by SendMessage to the receivers set
 * through AddClickEvent and AddPressEvent. Both handlers do nothing while the component or
 * isEnabled is off.
 */
using UnityEngine;

// The project's button: swaps the sprite of target on press/disable and sends functionName to the receiver on a tap.
public class EUIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string pressedSprite;
	public string disabledSprite;

	public GameObject event_receiver;
	public string functionName;

	// receives the pressed state (bool) while the button is held
	GameObject press_receiver;
	string press_function;

	bool is_enabled = true;

	public bool isEnabled
	{
		get { return is_enabled; }
		set
		{
			is_enabled = value;
			SetSprite(value ? normalSprite : disabledSprite);
		}
	}

	void Awake()
	{
		// With no target set in the scene, the first UISprite found in the children is used;
		// normalSprite defaults to that sprite's current name.
		if (target == null) target = GetComponentInChildren<UISprite>();
		if (target != null && string.IsNullOrEmpty(normalSprite)) normalSprite = target.spriteName;
	}

	public void AddClickEvent(GameObject target, string functionName)
	{
		event_receiver = target;
		this.functionName = functionName;
	}

	public void AddPressEvent(GameObject target, string functionName)
	{
		press_receiver = target;
		press_function = functionName;
	}

	void SetSprite(string sprite_name)
	{
		// Empty names are skipped, so a button without a disabledSprite or pressedSprite keeps its
		// current sprite.
		if (target != null && !string.IsNullOrEmpty(sprite_name)) target.spriteName = sprite_name;
	}

	void OnPress(bool is_pressed)
	{
		if (!enabled || !is_enabled) return;
		SetSprite(is_pressed ? pressedSprite : normalSprite);
		// The press receiver gets the pressed flag itself as its argument. DontRequireReceiver
		// keeps a missing method silent.
		if (press_receiver != null && !string.IsNullOrEmpty(press_function))
			press_receiver.SendMessage(press_function, is_pressed, SendMessageOptions.DontRequireReceiver);
	}

	public void OnClick()
	{
		if (!enabled || !is_enabled) return;
		// The click receiver gets this button's GameObject as its argument, so one handler can
		// tell several buttons apart.
		if (event_receiver != null && !string.IsNullOrEmpty(functionName))
			event_receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
