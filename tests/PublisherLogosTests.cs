/*
 * Tests the publisher-logos scene. With a config listing a missing image and a present one, it
 * samples the logo's drawn alpha each frame until the scene changes, checks that it fades in and
 * then out, and checks that _ShowLogo loads next. Without a usable config, _ShowLogo must load
 * within two frames.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PublisherLogosTests : GameTest
{
	[Fact]
	public void FoundLogoFadesInAndOutThenShowLogoLoads()
	{
		string dir = Path.Combine(temp_dir, "screenbranding");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "logo.xml"),
			"<logoData><logo_speed_appear>2</logo_speed_appear><logo_speed_disappear>2</logo_speed_disappear>" +
			"<logo path=\"missing.png\" sleep_sec=\"1\" show=\"true\"/><logo path=\"found.png\" sleep_sec=\"1\" show=\"true\"/></logoData>");
		File.Copy(Path.Combine(assets, "screenbranding", "publisher.png"), Path.Combine(dir, "found.png"));
		Engine.data_path = temp_dir;
		Load("_Publisher_Logos");

		List<float> alphas = new List<float>();
		// The 600-frame cap makes a scene that never leaves fail the assertions instead of
		// hanging.
		for (int i = 0; i < 600 && Application.loadedLevelName == "_Publisher_Logos"; i++)
		{
			Frames(1);
			GuiRecord logo = GUI.drawn.FirstOrDefault(r => r.text == "<found.png>" || r.kind == "Label");
			if (logo != null)
				alphas.Add(logo.color.a);
		}

		Assert.Contains("logo NOT found!", log.ToString());
		// Both checks need more than ten samples on each side of the peak alpha: for example, with
		// the peak at sample 40 of 80, alpha rose gradually and then fell gradually.
		int top = alphas.IndexOf(alphas.Max());
		Assert.True(alphas.Max() > 0.95f && top > 10, "the logo fades in");
		Assert.True(alphas.Last() < 0.1f && alphas.Count - top > 10, "the logo fades out");
		Assert.Equal("_ShowLogo", Application.loadedLevelName);
	}

	[Fact]
	public void WithoutConfigShowLogoLoadsAtOnce()
	{
		Engine.data_path = temp_dir;
		Load("_Publisher_Logos");
		Frames(2);
		Assert.Contains("config NOT found!", log.ToString());
		Assert.Equal("_ShowLogo", Application.loadedLevelName);

		// A config that lists no logos, is not XML or cannot be read (held open by another) goes on
		// the same way.
		string config = Path.Combine(Directory.CreateDirectory(Path.Combine(temp_dir, "screenbranding")).FullName, "logo.xml");
		foreach (string text in new string[] { "<logoData><logo_speed_appear>2</logo_speed_appear></logoData>", "<logoData><logo", "<logoData/>" })
		{
			File.WriteAllText(config, text);
			// Opening the last config with FileShare.None makes the scene's read fail. The using
			// closes the file only after the frames have run, and a null stream is allowed in a
			// using.
			using (FileStream held = text == "<logoData/>" ? new FileStream(config, FileMode.Open, FileAccess.ReadWrite, FileShare.None) : null)
			{
				Load("_Publisher_Logos");
				Frames(2);
			}
			Assert.Equal("_ShowLogo", Application.loadedLevelName);
		}
	}
}
