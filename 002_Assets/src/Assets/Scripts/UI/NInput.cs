using System.Collections.Generic;

// Touch input switch (App.input): input is blocked while any caller holds it off (during effects and transitions).
public class NInput
{
	readonly HashSet<INPUT_STATUS> offs = new HashSet<INPUT_STATUS>();

	public bool IsOn
	{
		get { return offs.Count == 0; }
	}

	public void Off(INPUT_STATUS caller)
	{
		offs.Add(caller);
	}

	public void On(INPUT_STATUS caller)
	{
		offs.Remove(caller);
	}
}
