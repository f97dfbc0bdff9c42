/*
 * After each GamePlay move, rolls once and, for each obstacle whose probability beats the roll,
 * turns the valid tile with the highest value into that obstacle's type.
 */
using UnityEngine;

public class ObstacleManager : MonoBehaviour
{
    void Start()
    {
        GamePlay.Moved += CheckObstacleCondition;
    }

    void CheckObstacleCondition()
    {
        // One roll for all obstacles: with a roll of 0.25, obstacles with probability 0.3 and 0.5
        // both fire, but 0.2 does not.
        float prob = UnityEngine.Random.Range(0f, 1f);		
        	if (GamePlay.obstacleList != null)
            {
            foreach (Obstacle obs in GamePlay.obstacleList)
            {
                if (prob < obs.probability)
                {
                    Tile highestTile = null;

                    // Only the "highest" target picks a tile; for any other target highestTile
                    // stays null and nothing changes.
                    if (obs.target == "highest")
                    {
                        GameObject[] tiles = GameObject.FindGameObjectsWithTag("Tile");
                     
                        foreach (GameObject tileGameObject in tiles)
                        {
                            Tile tile = tileGameObject.GetComponent<Tile>();
                            if (tile.IsValidTile)
                            {
                                // Strict greater-than keeps the first tile found when values tie.
                                if (highestTile == null || tile.value > highestTile.value)
                                {
                                    highestTile = tile;
                                }
                            }

                        }
                    }

                    if (highestTile != null)
                        highestTile.Type = obs.type_id;
                }
            }
        }
    }
}
