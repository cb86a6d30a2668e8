/*
 * Plays small five-by-five levels through the GameTest helpers and checks piece directions and
 * drag handling. Play writes a level and opens it, Run waits or drags and returns the printed
 * output, and Dir reads the direction of the piece on a cell.
 */
using System.Collections.Generic;
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoardTests : GameTest
{
    [Fact]
    public void SweepCarriesRotationByItsRules()
    {
        // A straight run alternates from the starter up.
        Play("00000 00000 00100 00100 00000");
        // The short wait lets the level run before directions are read.
        Run("wait 0.1");
        Assert.Equal((-1, 1), (Dir("3_2"), Dir("2_2")));

        // A corner keeps the direction and reverses it into a straight on its right.
        Play("00000 00000 00000 00710 00000");
        Run("wait 0.1");
        Assert.Equal((1, -1), (Dir("3_2"), Dir("3_3")));

        // A double reverses the starter and hands the same direction to the straight above.
        Play("00000 00000 00100 00200 00000", rotation: -1);
        Run("wait 0.1");
        Assert.Equal((1, 1), (Dir("3_2"), Dir("2_2")));

        // 4_1 is listed before 3_1, which drives it, so 4_1 drives nothing on to 4_0.
        Play("00000 00000 00000 01100 11000");
        Run("wait 0.1");
        Assert.Equal((-1, 1, -1, 0), (Dir("3_2"), Dir("3_1"), Dir("4_1"), Dir("4_0")));
    }

    [Fact]
    public void DraggingPicksUpDropsOnEmptyCellsAndReturnsFromFilledOnes()
    {
        Play("10000 00000 00100 00100 00000", moves: 5);
        Run("wait 0.6");
        var creator = LevelCreator.Instance;
        var hinted = new List<string>();
        // Records the active hint cells at each of the five On_Drag steps, so hinted[1] is the
        // second step and the last entry is the drop point.
        EasyTouch.On_Drag += g => hinted.Add(string.Join(",", creator.AllBlocks.Where(b => b.HintBlock && b.HintBlock.activeSelf).Select(b => b.name)));

        string moved = Run("drag 0_0 0_3");
        Assert.Equal("0_1", hinted[1]);
        Assert.Equal("0_3", hinted.Last());
        Assert.Contains("[sound] PickUp", moved);
        Assert.Contains("[sound] Drop", moved);
        Assert.Null(creator.GetBlock(0, 0).child);
        Assert.False(creator.GetBlock(0, 0).IsFilled);
        // Only the drop onto the empty cell used a move; the returns below keep the count at 4.
        Assert.Equal("4", creator.txtMoves.text);

        Assert.Contains("[sound] Return", Run("drag 0_3 0_3"));
        Assert.Equal("4", creator.txtMoves.text);

        var piece = creator.GetBlock(0, 3).child;
        Assert.Contains("[sound] Return", Run("drag 0_3 2_2"));
        Assert.Equal(piece, creator.GetBlock(0, 3).child);
        // The run's two pieces still turn opposite ways after the returned drag.
        Assert.Equal(-1, Dir("2_2") * Dir("3_2"));
        Assert.Equal(new Vector3(2.1f, 0.5f, 3), piece.transform.position);
        Assert.Equal("4", creator.txtMoves.text);

        // A drag that ends far off the board still leaves the piece on cell 0_4, at x 3.3.
        EasyTouch.Drag(piece.transform.position, new Vector3(9, 0, 9));
        Assert.Equal(piece, creator.GetBlock(0, 4).child);
        Assert.Equal(new Vector3(3.3f, 0.5f, 3), piece.transform.position);
    }
}
