/*
 * Holds one depth's spawn points and its queue of pending enemy names.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SpawnPointsDepth
{
	public List<string> pool;

	public SpawnPointController[] spawnPoints;
}
