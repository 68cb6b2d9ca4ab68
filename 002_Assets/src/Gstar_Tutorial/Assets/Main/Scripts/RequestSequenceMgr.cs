using System.Collections.Generic;

// Gives the steps of a story scene from the REQUEST_SEQUENCE table (row key: scene id).
public class RequestSequenceMgr
{
	public RequestSequence GetRequestSequence(int scene_id)
	{
		List<object> seqs = App.db.Get<List<object>>(DATA_DB.DT.REQUEST_SEQUENCE, DATA_DB.REQUEST_SEQUENCE.seqs, scene_id);
		return new RequestSequence(seqs ?? new List<object>());
	}
}
