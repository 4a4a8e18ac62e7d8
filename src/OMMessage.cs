using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// A message of an online game: its sender and named values. ToString() and GetMessageObject use
/// the same text, a JSON object of strings.
/// </summary>
public class OMMessage
{
	private const string SenderKey = "sender";
	
	public string sender;
	private Dictionary<string, string> values = new Dictionary<string, string>();
	
	public OMMessage(string senderId)
	{
		sender = senderId;
	}
	
	#region values
	public void AddInteger(string key, int value)
	{
		values[key] = value.ToString();
	}
	
	public void AddBoolean(string key, bool value)
	{
		values[key] = value.ToString();
	}
	
	public void AddString(string key, string value)
	{
		values[key] = value;
	}
	
	public int GetInteger(string key, int defaultValue)
	{
		string text;
		int value;
		return values.TryGetValue(key, out text) && int.TryParse(text, out value) ? value : defaultValue;
	}
	
	public bool GetBoolean(string key, bool defaultValue)
	{
		string text;
		bool value;
		return values.TryGetValue(key, out text) && bool.TryParse(text, out value) ? value : defaultValue;
	}
	
	public string GetString(string key, string defaultValue)
	{
		string text;
		return values.TryGetValue(key, out text) && text != null ? text : defaultValue;
	}
	#endregion
	
	#region text
	public override string ToString()
	{
		Dictionary<string, string> all = new Dictionary<string, string>(values);
		all[SenderKey] = sender;
		return JsonSerializer.Serialize(all);
	}
	
	/// <summary>
	/// The message a text holds; null when the text is no message.
	/// </summary>
	public static OMMessage GetMessageObject(string data)
	{
		Dictionary<string, string> all;
		try
		{
			all = JsonSerializer.Deserialize<Dictionary<string, string>>(data);
		}
		catch (JsonException)
		{
			return null;
		}
		string sender;
		if (all == null || !all.TryGetValue(SenderKey, out sender))
		{
			return null;
		}
		all.Remove(SenderKey);
		OMMessage message = new OMMessage(sender);
		message.values = all;
		return message;
	}
	#endregion
}
