/*
 * One building repair entry, holding a zero-based building index plus from and to values.
 */
using LitJson;

public class StarFishRepair {
	int _index;
	float _from;
	float _to;

	public StarFishRepair (int index, JsonData json) {
		// JSON entries are keyed by the one-based index as a string. For example, index 3 reads
		// key "3" and stores 2, and array elements 0 and 1 become from and to.
		_index = index - 1;
		JsonData[] arr = JsonUtils.GetArray(json, index.ToString());
		_from = JsonUtils.ToFloat(arr[0]);
		_to = JsonUtils.ToFloat(arr[1]);
	}

	public StarFishRepair (int index, float from, float to) {
		// Unlike the JSON constructor, this stores the index unchanged.
		_index = index;
		_from = from;
		_to = to;
	}

	public int index {
		get {
			return _index;
		}
	}

	public float from {
		get {
			return _from;
		}
	}

	public float to {
		get {
			return _to;
		}
	}
}
