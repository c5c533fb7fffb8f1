// Stand-in for the Spine runtime's ISkeletonAnimation: the interface src's UpdateBonesDelegate hands the skeleton through.
/// <summary>A component that animates a Spine skeleton; nothing in the game calls its members.</summary>
public interface ISkeletonAnimation { }
