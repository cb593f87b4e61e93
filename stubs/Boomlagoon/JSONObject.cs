// Stand-in for the Boomlagoon JSON library: the namespace a game file names; no game code uses
// its JSON object.
namespace Boomlagoon.JSON
{
	public class JSONObject {}
}
