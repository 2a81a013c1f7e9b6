/*
 * Share and invite payload holders; FacebookShare and FacebookInvite use auto-properties, while
 * TwiterShare uses public fields.
 */
using System;
using UnityEngine;

public class FacebookShare
{
	public string name {get;set;}
	public string caption {get;set;}
	public string description {get;set;}
	public string link {get;set;}
	public string picture {get;set;}
}

/// <summary>
/// Only this class is Serializable here, and Unity serializes its public fields, not properties.
/// </summary>
[Serializable]
public class TwiterShare
{
	public Texture2D twitterImage;
	public string message;
	public string picture;
}

public class FacebookInvite
{
	public string message {get;set;}
}
