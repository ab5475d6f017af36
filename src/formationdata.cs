/// <summary>
/// Holds four formations, each a list of seven {column, row} grid slots. Slot 0 is placed as the
/// keeper by CreatePlayers.updatePlayerPositions, and the rest go to the outfield players.
/// </summary>
public class formationdata {
	public int[][][] arenaFormations = new int[][][] {
		new int[][] { new int[] {3, 0}, new int[] {2, 2}, new int[] {4, 2}, new int[] {1, 5}, new int[] {3, 5}, new int[] {5, 5}, new int[] {3, 8} },
		new int[][] { new int[] {3, 0}, new int[] {2, 2}, new int[] {4, 2}, new int[] {1, 5}, new int[] {5, 5}, new int[] {2, 8}, new int[] {4, 8} },
		new int[][] { new int[] {3, 0}, new int[] {2, 2}, new int[] {4, 2}, new int[] {3, 5}, new int[] {1, 8}, new int[] {3, 8}, new int[] {5, 8} },
		new int[][] { new int[] {3, 0}, new int[] {1, 2}, new int[] {5, 2}, new int[] {3, 2}, new int[] {2, 5}, new int[] {4, 5}, new int[] {3, 8} }
	};
}
