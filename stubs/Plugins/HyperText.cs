// Stand-in for the Candlelight HyperText plug-in: its text component with links, which src only names through its namespaces.
using UnityEngine;

namespace Candlelight.UI
{
	/// <summary>A text component whose text can carry links; nothing in the game calls its members.</summary>
	public partial class HyperText : MonoBehaviour { }
}
