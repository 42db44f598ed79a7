using UnityEngine;
using Xunit;
public class ScratchFx : GameTest
{
	[Fact]
	public void Probe()
	{
		Load("_Game_scene");
		Frames(5);
		string r = "";
		try { typeof(GameLoop).GetMethod("ProcessPurposeGameScreenshot", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Object.FindObjectOfType(typeof(GameLoop)), null); }
		catch (System.Exception e) { r = e.ToString(); }
		System.IO.File.WriteAllText("/tmp/fxprobe.txt", r);
	}
}
