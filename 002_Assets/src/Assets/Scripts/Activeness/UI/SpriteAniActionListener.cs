// Listener of a sprite animation's events; the code only names its callback and event types.
public class SpriteAniActionListener
{
	public enum Type
	{
		START,
		END,
	}

	public delegate void Callback(Type type);
}
