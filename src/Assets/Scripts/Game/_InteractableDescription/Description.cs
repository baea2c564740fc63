/*
 * A serializable record that pairs a Uid with a title key and a text key.
 */
using System;

[Serializable]
public class Description
{
	public string Uid;
	public string TitleKey;
	public string TextKey;
}
