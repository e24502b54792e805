using System.Windows.Forms;
using Xunit;
public class SmokeTest { [Fact] public void Runs() { var f = new Form(); f.Show(); f.Close(); Assert.True(true); } }
