/// <summary>
/// Delegate type for callbacks that receive an ISkeletonAnimation and return nothing.
/// </summary>
public delegate void UpdateBonesDelegate(ISkeletonAnimation skeletonRenderer);
