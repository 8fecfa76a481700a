// SKELETON: replaced by the stand-ins issue.
namespace Net.Sgoliver.NRtfTree.Core {
	public class RtfTree {
		public int LoadRtfText(string text) { return 0; }
		public string Text { get { return ""; } }
	}
}
