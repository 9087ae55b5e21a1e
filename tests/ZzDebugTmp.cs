using UnityEngine; using Xunit;
public class ZzDebugTmp : GameTest {
	[Fact] public void Dbg() {
		var err = new System.IO.StringWriter(); System.Console.SetError(err);
		NumberPanel panel = null;
		EngineHost.Build(() => { Kit.NewScene(); new GameObject("host").AddComponent<CoroutineHost>(); panel = Kit.Make<NumberPanel>("panel"); panel.gameObject.AddComponent<tk2dSlicedSprite>(); });
		var a = panel.gameObject.activeSelf; EngineHost.Step(1f/30); System.IO.File.WriteAllText("/tmp/dbg/out.txt", a + " " + panel.gameObject.activeSelf + "\n" + err);
	}
}
