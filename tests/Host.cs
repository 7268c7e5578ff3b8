// The host's part for the tests, as example/ does it: objects, fields, Start and Update.
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Application.isPlaying, BallGameManager._Premium and standard output are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Host
{
	public static MyDynamicFont Text(params string[] fields)
	{
		return Program.MakeText(fields).GetComponent<MyDynamicFont>();
	}

	public static Mesh Run(MyDynamicFont text, bool playing = true)
	{
		Application.isPlaying = playing;
		text.gameObject.SendMessage("Start");
		text.gameObject.SendMessage("Update");
		return text.GetComponent<MeshFilter>().sharedMesh;
	}

	public static string Output(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(old); }
		return output.ToString();
	}

	public static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.Equal(expected.x, actual.x, 4);
		Assert.Equal(expected.y, actual.y, 4);
		Assert.Equal(expected.z, actual.z, 4);
	}
}
