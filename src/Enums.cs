using UnityEngine;

/// <summary>
/// Each non-negative member's value equals its thread count (Four is 4). The automatic modes are
/// negative so they never collide with a count. PathState values rise in processing order from
/// Created to Returned.
/// </summary>
public enum ThreadCount
{
	/** No multithreading. All pathfinding will be done in the Unity thread itself. */
	None = 0,

	/** One thread will be used. More than zero threads will also make it so pathfinding will not run in the unity thread. */
	One = 1,

	/** Two threads will be used. */
	Two = 2,

	/** Three threads will be used. */
	Three = 3,

	/** Four threads will be used. */
	Four = 4,

	/** Five threads will be used. */
	Five = 5,

	/** Six threads will be used. */
	Six = 6,

	/** Seven threads will be used. */
	Seven = 7,

	/** Eight threads will be used. */
	Eight = 8,

	/** A suitable number of threads will be chosen based on the number of cores of the computer.
	  * If the computer has 2 cores (or less), then it will use two threads, but often one thread will remain unused since all pathfinding is done in a coroutine.
	  * If the computer has more cores than that it will use the number of cores minus one threads. So on an ordinary pc, 3 threads will be used. */
	AutomaticLowLoad = -1,

	/** Will use a number of threads, but leaving two cores free for other processes (if possible).
	  * This option is recommended on consoles since they often have 4 or 6 cores, it is best to use just 2 of those for pathfinding, but when the game is busy, a maximum of 4 cores will be used.
	  * Recommended for consoles (such as Xbox One or PlayStation 4) */
	AutomaticHighLoad = -2,
}

/** Internal state of a path */
public enum PathState
{
	/** Path has been created, but not initialized and is not in the queue to be processed */
	Created = 0,

	/** Path is currently in the queue to be calculated. It has not as of yet been processed. */
	PathQueue = 1,

	/** Path is currently being calculated from the start node towards the end node. */
	Processing = 2,

	/** Path has been fully calculated and is now waiting to be returned. */
	ReturnQueue = 3,

	/** Path has been returned and processing is complete. */
	Returned = 4,
}

/** State in which a path is */
public enum PathCompleteState
{
	/** The path has not been completely calculated yet. It might be queued for calculation or some other process is currently calculating it. */
	NotCalculated = 0,

	/** There was an error calculating the path.
	  */
	Error = 1,

	/** The path is complete.
	  */
	Complete = 2,

	/** Only a partial path could be found.
	  */
	Partial = 3,
}

/** How verbose the debug log is */
public enum PathLog
{
	/** No logging. Use this in production to avoid the (very small) overhead when logging. */
	None,

	/** Normal logging. Calculation times and any warnings and errors will be logged. */
	Normal,

	/** Logs a lot of information. Debugging pathfinding with this enabled is often very helpful. */
	Heavy,

	/** Only logs basic info about the paths and their parameters. This is useful if you are trying to find calls to paths which you did not know about */
	InGame,

	/** Logs only errors, but not normal logs */
	OnlyErrors
}
