using System.Collections.Generic;

// The steps of one story scene, in order; each step is a list [SUBJECT, OP, target, TARGET_POS, ...] (GoRequestSequencer).
public class RequestSequence : List<object>
{
	public enum SUBJECT { TALK, BACKGROUND, IMAGE, SOUND, ANIMATION, DISPLAY, EXPLORATION, TUTORIAL, DELAY, SEPERATOR }
	public enum OP { SHOW, HIDE, ACTIVE, DEACTIVE }
	public enum TARGET_ID { SHAKING, WHITEOUT, DEVILMOVE, SCREENFLASH, ATTACKED, RUNAWAY, FADEOUT, FADEAWAY }
	public enum TARGET_POS { LEFT, CENTER, RIGHT }

	public RequestSequence(IEnumerable<object> steps) : base(steps) { }
}
