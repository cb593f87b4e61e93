/*
 * Empty GameEvent types that serve as typed signals through EventManager for scene exit and
 * loading-screen stages.
 */
using UnityEngine;
using Bribedex;

public class DidExitFrameEvent : GameEvent
{
}

// EVENTS //
public class ExitSceneEvent : GameEvent{
	
}

public class LoadingBeginStart : GameEvent{
	
}

public class LoadingBeginEnd : GameEvent{
	
}

public class LoadingFinishStart : GameEvent{
	
}

public class LoadingFinishEnd : GameEvent{
	
}
