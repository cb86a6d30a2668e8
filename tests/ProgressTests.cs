/*
 * Checks that UnlockLevel keeps a level's best stars, opens the next level with 0 stars and saves
 * the list as JSON under LevelData.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
    [Fact]
    public void UnlockLevelKeepsTheBestStarsOpensTheNextAndSavesJson()
    {
        Run("wait 0.1");
        GameManager.Instance.UnlockLevel(3, 2);
        // A lower score for the same level changes nothing and adds no second entry.
        GameManager.Instance.UnlockLevel(3, 1);

        var saved = JsonConvert.DeserializeObject<List<LevelInfo>>(PlayerPrefs.GetString("LevelData"));
        Assert.Equal(2, saved.Count);
        Assert.Equal((3, 2, false), (saved[0].LevelNo, saved[0].Stars, saved[0].IsLocked));
        Assert.Equal((4, 0, false), (saved[1].LevelNo, saved[1].Stars, saved[1].IsLocked));
    }
}
