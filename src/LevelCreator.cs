/*
 * Builds a 5x5 gear puzzle from a text level, spreads spin from gear to gear, and decides the
 * outcome against a countdown bar and a move budget. Start loads the level through
 * LoadDataFromLocal, ReadLevelTXT and CreateLevel. These place shape prefabs on the grid cells and
 * run a first spin check that spends no move. Each later CheckGearRotation call clears the spins,
 * spreads them through CheckBlockInSequence one physics step later, then reads the cell at row 1,
 * column 2 to set endBlock and pick a win or a loss, and only after that spends a move. The
 * coolingDown flag is shared by Update, the end check and SetMoves: while it is true the bar
 * drains and moves count. Deciding the level at the end block, the timeout and running out of
 * moves all clear it, while ShowHint and AddMoves set it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelCreator : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Start; AddMoves writes coolingDown through it, so Start must have run
    /// before AddMoves is called.
    /// </summary>
    public static LevelCreator Instance;

    /// <summary>
    /// Grid cells in row-major order, read as AllBlocks[row * 5 + col], so it needs at least 25
    /// entries. Entry i also receives the i-th number of the level grid in CreateLevel.
    /// </summary>
    public Block[] AllBlocks;
    /// <summary>
    /// Cells visited by the spin spread, once each and in this order. A cell passes on only the
    /// spin it holds when its turn comes, so the order must follow the gear chain outward from
    /// where spin starts, or spin stops partway. Each cell's object name must be "row_col", such as
    /// "1_2".
    /// </summary>
    public Block[] CheckBlockInSequence;

    public GameObject ShapesParent;
    /// <summary>
    /// Shape prefabs indexed by level value minus one, so a value of 3 places ShapeBlocks[2].
    /// </summary>
    public ShapeBlock[] ShapeBlocks;

    public ShapeBlock startBlock;
    /// <summary>
    /// Its direction is cleared at the start of each spin check and set only by CheckForEndBlock: 0
    /// means undecided, positive a win, negative a loss.
    /// </summary>
    public EndBlock endBlock;

    /// <summary>
    /// Moves left. It is set from the MOVES line, lowered by SetMoves and raised by AddMoves.
    /// </summary>
    public int Moves;
    public Text txtMoves;
    public Text txtLevelNo;
    /// <summary>
    /// Starting spin given to startBlock from the ROTATION line. Only its sign matters for
    /// neighbours that get the opposite spin, which is always written as 1 or -1, while neighbours
    /// that copy it keep its full value.
    /// </summary>
    public int RotationDir;
    /// <summary>
    /// Countdown bar. On a win, its fillAmount sets the stars: at least 0.66 gives 3, at least 0.33
    /// gives 2, and anything lower gives 1.
    /// </summary>
    public Image Loader;

    /// <summary>
    /// True while the countdown runs and moves and end checks count.
    /// </summary>
    public bool coolingDown;
    /// <summary>
    /// Seconds a full bar takes to empty, from the TIMER line. A value of 0 makes the per-frame
    /// step infinite, so the bar hits 0 on the first counting frame.
    /// </summary>
    public float waitTime;

    /// <summary>
    /// Set on a loss at the end block so that Update drains what is left of the bar at 0.5 per
    /// second, even while a panel is open.
    /// </summary>
    public bool minusRemainLoader;

    /// <summary>
    /// Index 0 is the first star lost and index 2 the last. Each holds a child object that
    /// ShowStarEffect turns on.
    /// </summary>
    public GameObject[] StarEffects;
    public Sprite BlankStar;

    public GameObject HintPanel;
    /// <summary>
    /// Two objects shown together for 2 s as the level 2 hint.
    /// </summary>
    public GameObject[] CameraHint;

    public Animator player;

    /// <summary>
    /// These three screens and HintPanel pause the countdown through IsPause.
    /// </summary>
    public GameObject SettingScreen;
    public GameObject ResetScreen;
    public GameObject PauseScreen;

    private bool remainOneStar;

    private void Start()
    {
        Instance = this;
        // Builds the whole grid before the loading overlay is hidden on the next line.
        LoadDataFromLocal(GameManager.Instance.LevelNo);

        GameManager.Instance.Loading.SetActive(false);
        // The timer starts only when ShowHint runs 0.5 s later. Unless coolingDown is already
        // true, the first spin check from CreateLevel finds it false and decides nothing.
        Invoke("ShowHint", 0.5f);
    }

    /// <summary>
    /// Turns on the countdown, then shows a one-time tutorial: the hint panel on level 1 or the
    /// camera hint on level 2. Each is shown only while its PlayerPrefs key reads 0, which is also
    /// what a missing key returns, so a fresh install shows each once. While HintPanel stays open,
    /// IsPause holds the bar still.
    /// </summary>
    private void ShowHint()
    {
        coolingDown = true;

        if (GameManager.Instance.LevelNo == 1 && PlayerPrefs.GetInt("Hint") == 0)
        {
            HintPanel.SetActive(true);
            PlayerPrefs.SetInt("Hint", 1);
            PlayerPrefs.Save();
        }
        else if (GameManager.Instance.LevelNo == 2 && PlayerPrefs.GetInt("CameraHint") == 0)
        {
            CameraHint[0].SetActive(true);
            CameraHint[1].SetActive(true);
            PlayerPrefs.SetInt("CameraHint", 1);
            PlayerPrefs.Save();
            // Only the camera hint hides itself after 2 s; the hint panel stays until closed
            // elsewhere.
            Invoke("DisableCameraHint", 2f);
        }
    }

    void DisableCameraHint()
    {
        CameraHint[0].SetActive(false);
        CameraHint[1].SetActive(false);
    }

    /// <summary>
    /// Loads the text asset at the Resources path "Levels/Level" plus the number, so level 3 reads
    /// Levels/Level3. If no asset is found, levelFile.text throws a NullReferenceException and no
    /// level is built.
    /// </summary>
    public void LoadDataFromLocal(int currentLevel)
    {
        // Frees assets that nothing references any more, such as those of an earlier level, before
        // loading this one.
        Resources.UnloadUnusedAssets();
        var levelFile = Resources.Load("Levels/Level" + currentLevel) as TextAsset;

        if (levelFile == null)
        {
            levelFile = Resources.Load("Levels/Level" + currentLevel) as TextAsset;
        }

        ReadLevelTXT(levelFile.text);
    }

    /// <summary>
    /// Header lines starting with MOVES, ROTATION or TIMER may come in any order and each sets one
    /// value; every other line adds its space-separated tokens to one flat list in reading order.
    /// Line breaks inside the grid don't matter, only token order does, so "0 0 3 0 0" as the first
    /// grid line fills indices 0 to 4. The grid must hold exactly 25 tokens: a 26th throws
    /// IndexOutOfRangeException, and fewer leave nulls that make int.Parse in CreateLevel throw. A
    /// header missing from the file leaves its field at the current value.
    /// </summary>
    private void ReadLevelTXT(string levelText)
    {
        string[] allData = new string[25];

        string[] lines = levelText.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

        int input = 0;

        foreach (string line in lines)
        {
            // A keyword is recognised only at the very start of a line. Anywhere else its line is
            // read as grid tokens, and int.Parse later throws on the word.
            if (line.StartsWith("MOVES"))
            {
                var moveValue = line.Replace("MOVES", string.Empty).Trim();
                Moves = int.Parse(moveValue);
            }
            else if (line.StartsWith("ROTATION"))
            {
                var rotationValue = line.Replace("ROTATION", string.Empty).Trim();
                RotationDir = int.Parse(rotationValue);
            }
            else if (line.StartsWith("TIMER"))
            {
                var timerValue = line.Replace("TIMER", string.Empty).Trim();
                // Parsed as an int, so TIMER must be a whole number of seconds even though
                // waitTime is a float.
                waitTime = int.Parse(timerValue);
            }
            else
            {
                string[] BlockValues = line.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
                
                foreach (string s in BlockValues)
                {
                    allData[input] = s;
                    input++;
                }
            }
        }

        CreateLevel(allData);
    }

    /// <summary>
    /// Places a prefab for each positive value, while 0 or a negative number leaves the cell empty.
    /// Value n at index i puts ShapeBlocks[n - 1] on AllBlocks[i]; for example, 3 at index 7 puts
    /// ShapeBlocks[2] on row 1, column 2. It then sets the start spin and runs the first spin check
    /// with initCall true, so SetMoves is never reached and no move is spent.
    /// </summary>
    private void CreateLevel(string[] BlockValue)
    {
        for (int i = 0; i < BlockValue.Length; i++)
        {
            if (int.Parse(BlockValue[i]) > 0)
            {
                GenerateShape(BlockValue[i], AllBlocks[i]);
            }
        }

        startBlock.direction = RotationDir;
        CheckGearRotation(initCall: true, minusMoves: false);

        // The counter shows the MOVES value untouched, because the first check never spends a
        // move.
        txtMoves.text = Moves.ToString();
        txtLevelNo.text = GameManager.Instance.LevelNo.ToString();
    }

    /// <summary>
    /// Clones the prefab under ShapesParent at the cell's x and z, a fixed height of 0.5 and a
    /// scale of 100. It links both ways: the shape's Parent is the cell, and the cell's child is
    /// the shape with IsFilled set. The spin code reads only the cell's child, so a shape placed
    /// without this link takes no part in it.
    /// </summary>
    private void GenerateShape(string shapeNo, Block parent)
    {
        var ShapeInstance = Instantiate(ShapeBlocks[int.Parse(shapeNo) - 1].gameObject, ShapesParent.transform);
        ShapeInstance.transform.localScale = Vector3.one * 100f;
        ShapeInstance.GetComponent<ShapeBlock>().Parent = parent;

        Vector3 position = parent.transform.position;
        ShapeInstance.transform.position = new Vector3(position.x, 0.5f, position.z);
        parent.IsFilled = true;
        parent.child = ShapeInstance.GetComponent<ShapeBlock>();
    }

    /// <summary>
    /// Runs the check as a coroutine, so its result lands at least a physics step after the call,
    /// not before it returns. The defaults make a player move spend one move; CreateLevel passes
    /// initCall true and minusMoves false instead.
    /// </summary>
    public void CheckGearRotation(bool initCall = false, bool minusMoves = true)
    {
        StartCoroutine(GetFourSides(initCall, minusMoves));
    }

    /// <summary>
    /// Recomputes all spins from scratch. It clears them, waits for the next fixed update, then
    /// makes one pass over CheckBlockInSequence in which each spinning cell pushes spin to the
    /// neighbours its shape reaches. It finally hands the result to CheckForEndBlock.
    /// </summary>
    private IEnumerator GetFourSides(bool initCall, bool minusMoves)
    {
        // Only children of Usable cells are cleared, so children of other cells keep their spin
        // and the pass starts from them. Neighbours are written only when their cell is Usable
        // too, so spin on a non-Usable cell is never overwritten here.
        foreach (var block in CheckBlockInSequence)
        {
            if (block.child != null && block.blockType == BlockType.Usable)
            {
                block.child.direction = 0;
            }
        }

        // Cleared so that the end check sees 0 unless this pass gives cell 1_2 spin again.
        endBlock.direction = 0;

        yield return new WaitForFixedUpdate();

        foreach (var block in CheckBlockInSequence)
        {
            string name = block.name;

            if (block.child != null)
            {
                // A cell whose spin is still 0 when its turn comes pushes nothing, even if a later
                // cell gives it spin.
                if (block.child.direction > 0 || block.child.direction < 0)
                {
                    int direction = block.child.direction;

                    // The name "1_2" gives row 1 and column 2. A name without an underscore and
                    // two numbers throws here.
                    int row = int.Parse(name.Split('_')[0]);
                    int col = int.Parse(name.Split('_')[1]);

                    // Neighbours off the grid come back null and are skipped by the null checks
                    // below.
                    Block TopItem = GetTopItem(row, col);
                    Block LeftItem = GetLeftItem(row, col);
                    Block RightItem = GetRightItem(row, col);
                    Block BottomItem = GetBottomItem(row, col);

                    // Each branch lists, per side, which neighbour shapes this shape drives and
                    // how. A neighbour either gets this cell's direction copied, or the opposite
                    // sign as 1 or -1, so a spin of 2 gives -1 in the opposite case. Each side
                    // checks distinct shape types, so a neighbour is written at most once per
                    // branch, though a later cell in the sequence can overwrite it. The starter
                    // wheel drives only the cell above it.
                    if (block.child.shapeType == ShapeType.StarterWheel)
                    {
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.StraightPath)
                        {
                            TopItem.child.direction = (direction > 0 ? -1 : 1);
                        }

                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.DoubleVertical)
                        {
                            TopItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.BottomLeft)
                        {
                            TopItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.BottomRight)
                        {
                            TopItem.child.direction = block.child.direction;
                        }
                    }
                    else if (block.child.shapeType == ShapeType.StraightPath)
                    {
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.StraightPath)
                        {
                            TopItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.StraightPath)
                        {
                            BottomItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.StraightPath)
                        {
                            LeftItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.StraightPath)
                        {
                            RightItem.child.direction = (direction > 0 ? -1 : 1);
                        }

                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.DoubleVertical)
                        {
                            TopItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.DoubleVertical)
                        {
                            BottomItem.child.direction = block.child.direction;
                        }
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.DoubleHorizontal)
                        {
                            LeftItem.child.direction = block.child.direction;
                        }
                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.DoubleHorizontal)
                        {
                            RightItem.child.direction = (direction > 0 ? -1 : 1);
                        }

                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.TopLeft)
                        {
                            RightItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.TopLeft)
                        {
                            BottomItem.child.direction = block.child.direction;
                        }
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.TopRight)
                        {
                            LeftItem.child.direction = block.child.direction;
                        }

                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.TopRight)
                        {
                            BottomItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.BottomLeft)
                        {
                            RightItem.child.direction = block.child.direction;
                        }
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.BottomLeft)
                        {
                            TopItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.BottomRight)
                        {
                            TopItem.child.direction = block.child.direction;
                        }
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.BottomRight)
                        {
                            LeftItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                    }
                    else if (block.child.shapeType == ShapeType.DoubleVertical)
                    {
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.StraightPath)
                        {
                            TopItem.child.direction = block.child.direction;
                        }
                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.StraightPath)
                        {
                            BottomItem.child.direction = (direction > 0 ? -1 : 1);
                        }

                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.DoubleVertical)
                        {
                            TopItem.child.direction = block.child.direction;
                        }
                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.DoubleVertical)
                        {
                            BottomItem.child.direction = block.child.direction;
                        }

                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.TopLeft)
                        {
                            BottomItem.child.direction = block.child.direction;
                        }
                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.TopRight)
                        {
                            BottomItem.child.direction = (direction > 0 ? -1 : 1);
                        }

                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.BottomLeft)
                        {
                            TopItem.child.direction = block.child.direction;
                        }
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.BottomRight)
                        {
                            TopItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                    }
                    else if (block.child.shapeType == ShapeType.DoubleHorizontal)
                    {
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.StraightPath)
                        {
                            LeftItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.StraightPath)
                        {
                            RightItem.child.direction = block.child.direction;
                        }

                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.DoubleHorizontal)
                        {
                            LeftItem.child.direction = block.child.direction;
                        }
                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.DoubleHorizontal)
                        {
                            RightItem.child.direction = block.child.direction;
                        }

                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.TopLeft)
                        {
                            RightItem.child.direction = block.child.direction;
                        }
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.TopRight)
                        {
                            LeftItem.child.direction = block.child.direction;
                        }

                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.BottomLeft)
                        {
                            RightItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.BottomRight)
                        {
                            LeftItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                    }
                    else if (block.child.shapeType == ShapeType.TopLeft)
                    {
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.StraightPath)
                        {
                            LeftItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.StraightPath)
                        {
                            TopItem.child.direction = block.child.direction;
                        }

                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.DoubleVertical)
                        {
                            TopItem.child.direction = block.child.direction;
                        }
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.DoubleHorizontal)
                        {
                            LeftItem.child.direction = block.child.direction;
                        }

                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.TopRight)
                        {
                            LeftItem.child.direction = block.child.direction;
                        }
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.BottomLeft)
                        {
                            TopItem.child.direction = block.child.direction;
                        }

                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.BottomRight)
                        {
                            TopItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.BottomRight)
                        {
                            LeftItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                    }
                    else if (block.child.shapeType == ShapeType.TopRight)
                    {
                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.StraightPath)
                        {
                            RightItem.child.direction = block.child.direction;
                        }
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.StraightPath)
                        {
                            TopItem.child.direction = (direction > 0 ? -1 : 1);
                        }

                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.DoubleVertical)
                        {
                            TopItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.DoubleHorizontal)
                        {
                            RightItem.child.direction = block.child.direction;
                        }

                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.TopLeft)
                        {
                            RightItem.child.direction = block.child.direction;
                        }
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.BottomLeft)
                        {
                            TopItem.child.direction = (direction > 0 ? -1 : 1);
                        }

                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.BottomLeft)
                        {
                            RightItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (TopItem != null && TopItem.blockType == BlockType.Usable && TopItem.child != null && TopItem.child.shapeType == ShapeType.BottomRight)
                        {
                            TopItem.child.direction = block.child.direction;
                        }
                    }
                    else if (block.child.shapeType == ShapeType.BottomLeft)
                    {
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.StraightPath)
                        {
                            LeftItem.child.direction = block.child.direction;
                        }
                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.StraightPath)
                        {
                            BottomItem.child.direction = (direction > 0 ? -1 : 1);
                        }

                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.DoubleVertical)
                        {
                            BottomItem.child.direction = block.child.direction;
                        }
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.DoubleHorizontal)
                        {
                            LeftItem.child.direction = (direction > 0 ? -1 : 1);
                        }

                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.TopLeft)
                        {
                            BottomItem.child.direction = block.child.direction;
                        }
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.TopRight)
                        {
                            LeftItem.child.direction = (direction > 0 ? -1 : 1);
                        }

                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.TopRight)
                        {
                            BottomItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (LeftItem != null && LeftItem.blockType == BlockType.Usable && LeftItem.child != null && LeftItem.child.shapeType == ShapeType.BottomRight)
                        {
                            LeftItem.child.direction = block.child.direction;
                        }
                    }
                    else if (block.child.shapeType == ShapeType.BottomRight)
                    {
                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.StraightPath)
                        {
                            RightItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.StraightPath)
                        {
                            BottomItem.child.direction = block.child.direction;
                        }

                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.DoubleVertical)
                        {
                            BottomItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.DoubleHorizontal)
                        {
                            RightItem.child.direction = (direction > 0 ? -1 : 1);
                        }

                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.TopLeft)
                        {
                            RightItem.child.direction = (direction > 0 ? -1 : 1);
                        }
                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.TopLeft)
                        {
                            BottomItem.child.direction = (direction > 0 ? -1 : 1);
                        }

                        if (BottomItem != null && BottomItem.blockType == BlockType.Usable && BottomItem.child != null && BottomItem.child.shapeType == ShapeType.TopRight)
                        {
                            BottomItem.child.direction = block.child.direction;
                        }
                        if (RightItem != null && RightItem.blockType == BlockType.Usable && RightItem.child != null && RightItem.child.shapeType == ShapeType.BottomLeft)
                        {
                            RightItem.child.direction = block.child.direction;
                        }
                    }
                }
            }
        }

        // Runs after the whole pass, so it sees the final spin of cell 1_2.
        CheckForEndBlock(initCall, minusMoves);
    }

    /// <summary>
    /// Returns the cell one row up, or null on row 0. GetBlock clamps -1 to 0, so without the row
    /// &gt;= 0 test a row 0 cell would get itself back as its own top neighbour.
    /// </summary>
    public Block GetTopItem(int row, int col)
    {
        row = row - 1;
        if (row >= 0 && GetBlock(row, col) != null)
        {
            return GetBlock(row, col);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns null on row 4; GetBlock would also return null for row 5.
    /// </summary>
    public Block GetBottomItem(int row, int col)
    {
        row = row + 1;
        if (row < 5 && GetBlock(row, col) != null)
        {
            return GetBlock(row, col);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Same lower-bound guard as GetTopItem, applied to the column.
    /// </summary>
    public Block GetLeftItem(int row, int col)
    {
        col = col - 1;
        if (col >= 0 && GetBlock(row, col) != null)
        {
            return GetBlock(row, col);
        }
        else
        {
            return null;
        }
    }

    public Block GetRightItem(int row, int col)
    {
        col = col + 1;
        if (col < 5 && GetBlock(row, col) != null)
        {
            return GetBlock(row, col);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Maps row and col to AllBlocks[row * 5 + col], so row 1, column 2 is index 7. Indices of 5 or
    /// more return null, while negative ones are clamped to 0 rather than rejected, which is why
    /// the neighbour helpers do their own lower-bound checks.
    /// </summary>
    public Block GetBlock(int row, int col)
    {
        if (row >= 5 || col >= 5)
        {
            return null;
        }

        row = Mathf.Clamp(row, 0, 5 - 1);
        col = Mathf.Clamp(col, 0, 5 - 1);

        return AllBlocks[row * 5 + col];
    }

    /// <summary>
    /// Decides the level only while coolingDown is true. Cell 1_2 feeds the end block when it holds
    /// a StraightPath, DoubleHorizontal or BottomRight with nonzero spin. A DoubleHorizontal passes
    /// its spin as it is and the other two pass its negation, so a StraightPath at -1 gives the end
    /// block 1, a win, and one at 1 gives -1, a loss. Either result stops the timer, turns off
    /// shape colliders, stops the heartbeat and zooms the camera 0.8 s later.
    /// </summary>
    private void CheckForEndBlock(bool initCall, bool minusMoves)
    {
        if (coolingDown)
        {
            Block block = GetBlock(1, 2);

            if (block.child != null)
            {
                if (block.child.shapeType == ShapeType.StraightPath || block.child.shapeType == ShapeType.DoubleHorizontal || block.child.shapeType == ShapeType.BottomRight)
                {
                    if (block.child.direction > 0 || block.child.direction < 0)
                    {
                        if (block.child.shapeType == ShapeType.DoubleHorizontal)
                        {
                            endBlock.direction = block.child.direction;
                        }
                        else
                        {
                            endBlock.direction = -block.child.direction;
                        }

                        coolingDown = false;
                        DisableShapeCollider();

                        if (SoundManager.This != null)
                        {
                            SoundManager.This.PlaySound(11);
                        }

                        if (SoundManager.This != null)
                        {
                            SoundManager.This.HeartBeat.Stop();
                        }
                        // Also cancels a heartbeat that Update scheduled but that has not started
                        // yet.
                        CancelInvoke("PlayHeartBeat");

                        if (endBlock.direction < 0)
                        {
                            // On a loss, no stars are awarded and Update drains the rest of the
                            // bar while the death animation plays.
                            minusRemainLoader = true;
                            player.SetInteger("PlayerFail", 1);
                            player.Play("dead");
                        }
                        else
                        {
                            player.SetInteger("PlayerWin", 1);
                            player.Play("idel_hanging");
                            // Stars come from what is left of the bar: 0.7 gives 3, 0.5 gives 2
                            // and 0.2 gives 1. The count is stored on GameManager before the
                            // effect plays.
                            if (Loader.fillAmount >= 0.66f)
                            {
                                GameManager.Instance.Stars = 3;
                            }
                            else if(Loader.fillAmount >= 0.33f)
                            {
                                GameManager.Instance.Stars = 2;
                            }
                            else
                            {
                                GameManager.Instance.Stars = 1;
                            }
                            StartCoroutine(ShowStarEffect(GameManager.Instance.Stars));
                        }

                        Invoke("ZoomCamera", 0.8f);
                    }
                }
            }

            // Moves are spent after the end check, so a move that completes the path on the last
            // move finds endBlock.direction already set, and SetMoves shows no out-of-moves
            // screen. Because this sits inside the coolingDown test, moves made before the timer
            // starts or after the level is decided cost nothing.
            if (!initCall)
            {
                SetMoves(minusMoves: minusMoves);
            }
        }
    }

    /// <summary>
    /// Same camera pose as ZoomCameraToPlayer, without the fail sequence that follows it there.
    /// </summary>
    void ZoomCamera()
    {
        MainScreen.Instance.zoom = 2f;
        MainScreen.Instance.isZoomed = true;
        Camera.main.transform.position = new Vector3(-13f, 15.5f, -11f);
        Camera.main.transform.eulerAngles = new Vector3(30f, 45f, 0f);
    }

    /// <summary>
    /// Lights the star objects from index 2 down, one per star, 0.3 s apart after a 0.1 s delay,
    /// each with its own sound. A stars value other than 1, 2 or 3 shows nothing.
    /// </summary>
    IEnumerator ShowStarEffect(int stars)
    {
        yield return new WaitForSeconds(0.1f);
        
        if (stars == 3)
        {
            if (SoundManager.This != null)
            {
                SoundManager.This.PlaySound(6);
            }
            StarEffects[2].transform.GetChild(0).gameObject.SetActive(true);

            yield return new WaitForSeconds(0.3f);

            if (SoundManager.This != null)
            {
                SoundManager.This.PlaySound(7);
            }
            StarEffects[1].transform.GetChild(0).gameObject.SetActive(true);

            yield return new WaitForSeconds(0.3f);

            if (SoundManager.This != null)
            {
                SoundManager.This.PlaySound(8);
            }
            StarEffects[0].transform.GetChild(0).gameObject.SetActive(true);
        }
        else if (stars == 2)
        {
            if (SoundManager.This != null)
            {
                SoundManager.This.PlaySound(6);
            }
            StarEffects[2].transform.GetChild(0).gameObject.SetActive(true);

            yield return new WaitForSeconds(0.3f);

            if (SoundManager.This != null)
            {
                SoundManager.This.PlaySound(7);
            }
            StarEffects[1].transform.GetChild(0).gameObject.SetActive(true);
        }
        else if (stars == 1)
        {
            if (SoundManager.This != null)
            {
                SoundManager.This.PlaySound(6);
            }
            StarEffects[2].transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Finds every active ShapeBlock in the scene and turns off its MeshCollider; shapes without
    /// one are skipped.
    /// </summary>
    private void DisableShapeCollider()
    {
        ShapeBlock[] shapes = FindObjectsOfType<ShapeBlock>();

        if (shapes.Length > 0)
        {
            foreach (var item in shapes)
            {
                if (item.GetComponent<MeshCollider>() != null)
                {
                    item.GetComponent<MeshCollider>().enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Spends one move only when minusMoves is set, and the count never goes below 0. If the last
    /// move is spent without the end block turning, the timer stops and the out-of-moves
    /// screen, its sound and an interstitial ad are shown.
    /// </summary>
    public void SetMoves(bool minusMoves)
    {
        if (Moves > 0)
        {
            // With moves left, a call with minusMoves false changes nothing, not even the label.
            if (!minusMoves)
            {
                return;
            }
            Moves--;
            Moves = Moves < 0 ? 0 : Moves;
            txtMoves.text = Moves.ToString();

            // endBlock.direction is still 0 here only when the path did not reach the end, so a
            // decided level skips the screen, its sound and the ad.
            if (Moves <= 0 && endBlock.direction == 0)
            {
                coolingDown = false;
                MainScreen.Instance.OutOfMoveScreen.SetActive(true);

                if (SoundManager.This != null)
                {
                    SoundManager.This.PlaySound(2);
                }
                if (AdManager._Instance != null)
                {
                    AdManager._Instance.ShowInterstitialAd();
                }
            }
            if (Moves <= 0)
            {
                if(endBlock.direction > 0 || endBlock.direction < 0)
                {
                    coolingDown = false;
                }
            }
        }
        else
        {
            // With no moves left, any call shows the out-of-moves screen again while the end block
            // is still undecided, this time without the sound or the ad.
            if (endBlock.direction == 0)
            {
                MainScreen.Instance.OutOfMoveScreen.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides the out-of-moves screen, adds the moves and restarts the countdown and move counting
    /// by setting coolingDown. GiveReward calls it with 1, so a reward after running out leaves
    /// exactly one move.
    /// </summary>
    public void AddMoves(int move)
    {
        MainScreen.Instance.OutOfMoveScreen.SetActive(false);

        Moves += move;
        txtMoves.text = Moves.ToString();
        Instance.coolingDown = true;
    }

    /// <summary>
    /// Destroys every active ShapeBlock except starter wheels. Only cells that have a HintBlock are
    /// then unlinked and have it hidden, while other cells keep their IsFilled and child as they
    /// were. Moves, the bar and spins are left untouched.
    /// </summary>
    public void ResetGrid()
    {
        ShapeBlock[] shapes = FindObjectsOfType<ShapeBlock>();

        if(shapes.Length > 0)
        {
            foreach (var item in shapes)
            {
                if (item.shapeType != ShapeType.StarterWheel)
                {
                    Destroy(item.gameObject);
                }
            }
        }

        foreach (var item in AllBlocks)
        {
            if (item.HintBlock != null)
            {
                item.IsFilled = false;
                item.child = null;
                item.HintBlock.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Two separate parts run each frame: the countdown while coolingDown is set and no panel is
    /// open, and the post-loss drain while minusRemainLoader is set.
    /// </summary>
    void Update()
    {
        if (coolingDown && !IsPause())
        {
            // The bar drops 1 / waitTime per second, so with waitTime 30 a full bar empties in 30
            // s, about 0.00056 per frame at 60 fps. Frames while a panel is open drop nothing.
            Loader.fillAmount -= 1.0f / waitTime * Time.deltaTime;

            // Matches on every frame from the one the bar reads 0.66 rounded to two decimals,
            // however far a frame moves it, and likewise for 0.33. Stars grey out from index 0,
            // while a win lights them from index 2, so index 2 is the last star kept.
            if (Loader.fillAmount < 0.665f)
            {
                StarEffects[0].GetComponent<Image>().sprite = BlankStar;
            }
            if (Loader.fillAmount < 0.335f)
            {
                StarEffects[1].GetComponent<Image>().sprite = BlankStar;

                // remainOneStar makes the heartbeat start only once per level, one second after
                // the bar first reads 0.33, unless the level is decided before then.
                if (SoundManager.This != null && !remainOneStar)
                {
                    remainOneStar = true;
                    Invoke("PlayHeartBeat", 1f);
                }
            }

            // Timeout loss: the last star greys, the timer stops, the death animation plays and
            // ZoomCameraToPlayer shows the fail screen. Clearing coolingDown makes this run only
            // once.
            if (Loader.fillAmount <= 0f)
            {
                StarEffects[2].GetComponent<Image>().sprite = BlankStar;
                coolingDown = false;

                if (SoundManager.This != null)
                {
                    SoundManager.This.HeartBeat.Stop();
                }

                player.SetInteger("PlayerFail", 1);
                player.Play("dead");

                StartCoroutine(ZoomCameraToPlayer());
            }
        }
        // Drains the bar after a loss at the end block, even while a panel is open. At 0.5 per
        // second a full bar takes 2 s.
        if (minusRemainLoader)
        {
            Loader.fillAmount -= 0.5f * Time.deltaTime;

            // The checks run as else-if from the lowest threshold up, so each frame greys at most
            // one star, and as the bar keeps falling all three grey in turn: 0.6 greys index 0,
            // 0.3 greys index 1, and 0 greys index 2 and ends the drain. The value is rounded to
            // two decimals first, so 0.664 reads as 0.66 and already counts as at or below 0.66.
            if (Loader.fillAmount <= 0f)
            {
                StarEffects[2].GetComponent<Image>().sprite = BlankStar;
                minusRemainLoader = false;
            }
            else if(float.Parse(Loader.fillAmount.ToString("F")) <= 0.33f)
            {
                StarEffects[1].GetComponent<Image>().sprite = BlankStar;
            }
            else if(float.Parse(Loader.fillAmount.ToString("F")) <= 0.66f)
            {
                StarEffects[0].GetComponent<Image>().sprite = BlankStar;
            }
        }
    }

    public void GiveReward()
    {
        // Adds exactly one move through AddMoves, which also hides the out-of-moves screen and
        // restarts the countdown.
        AddMoves(move: 1);
    }

    /// <summary>
    /// Assumes SoundManager.This is set; Update schedules this only after checking that.
    /// </summary>
    private void PlayHeartBeat()
    {
        SoundManager.This.PlayHeartBeat();
    }

    /// <summary>
    /// True while any of the four panels is showing. Only the countdown in Update reads it.
    /// </summary>
    private bool IsPause()
    {
        if (HintPanel.activeSelf
            || SettingScreen.activeSelf
            || ResetScreen.activeSelf
            || PauseScreen.activeSelf)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Timeout sequence: the camera zooms at once, the player's first child turns on after 0.8 s,
    /// and 2 s later the fail screen appears, with an interstitial ad if AdManager is present and
    /// sound 2.
    /// </summary>
    IEnumerator ZoomCameraToPlayer()
    {
        MainScreen.Instance.zoom = 2f;
        MainScreen.Instance.isZoomed = true;
        Camera.main.transform.position = new Vector3(-13f, 15.5f, -11f);
        Camera.main.transform.eulerAngles = new Vector3(30f, 45f, 0f);

        yield return new WaitForSeconds(0.8f);

        player.transform.GetChild(0).gameObject.SetActive(true);

        yield return new WaitForSeconds(2.0F);

        MainScreen.Instance.FailScreen.SetActive(true);

        if (AdManager._Instance != null)
        {
            AdManager._Instance.ShowInterstitialAd();
        }

        if (SoundManager.This != null)
        {
            SoundManager.This.PlaySound(2);
        }
    }
}
