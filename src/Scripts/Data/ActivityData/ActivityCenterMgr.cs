/*
 * Holds one recommended-activity entry built from a JSON object, copying the image, description,
 * jump target, time text and remaining seconds, with an empty string or 0 for any missing key.
 */
using UnityEngine;

public class RecommendActionData
{
	public string imgUrl;

	public string recommendDesc;

	public JumpType jumpType;

	public string jumpValue;

	public string time;

	public int remainSec;

	public RecommendActionData(LitJson.JsonData json)
	{
		recommendDesc = string.Empty;
		imgUrl = JsonUtils.GetString(json, "image", string.Empty);
		recommendDesc = JsonUtils.GetString(json, "desc", string.Empty);
		// The jump code is cast straight to JumpType without a range check, so a missing key
		// becomes the enum's 0 value.
		jumpType = (JumpType)JsonUtils.GetInt(json, "jump", 0);
		jumpValue = JsonUtils.GetString(json, "jumpValue", string.Empty);
		time = JsonUtils.GetString(json, "ctime", string.Empty);
		remainSec = JsonUtils.GetInt(json, "remainSec", 0);
	}
}
