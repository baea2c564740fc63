/*
 * Serializable descriptions of a tool: mesh, draw and use names, damage delay and audio clips
 * grouped by ToolsAudioState.
 */
using System;
using UnityEngine;

namespace Survival.Models
{
	[Serializable]
	public class Tools
	{
		public string Name;
		public string Draw;
		public string Use;
		public float DelayDamage;
		public GameObject MeshObject;
		public ToolsAudio[] Clips;
	}
	
	[Serializable]
	public class ToolsAudio
	{
		public ToolsAudioState AudioState;
		public AudioClip[] Clips;
	}
}
