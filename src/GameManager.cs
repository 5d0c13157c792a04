using UnityEngine;
using Cross.WebService;

/// <summary>
/// Root of the Game level. Lays out the stage when the level starts, counts the remaining blocks
/// and holds the play state, pause and switch that the other scripts read.
/// </summary>
public class GameManager : SceneBase {
    [SerializeField]
    private int stageIdx = 0;
    // "none" while playing, "clear" or "gameover" once the stage has ended.
    private string state = "none";
    private bool pause = false;
    private bool switchState = false;
    private int blockNum = 0;

    public override Scene Scene {
        get {
            return Scene.Game;
        }
    }

    protected override void Start() {
        base.Start();
        GetComponent<BlockGenerator>().GenerateBlock(stageIdx);
    }

    public bool GetPause() {
        return pause;
    }
    /// <summary>
    /// What a pause button calls.
    /// </summary>
    public void SetPause(bool _pause) {
        pause = _pause;
    }
    public bool GetSwitch() {
        return switchState;
    }
    public void ChangeSwitch() {
        switchState = !switchState;
    }
    public string GetState() {
        return state;
    }
    /// <summary>
    /// Bar calls this on the first launch; the stage play is measured from here.
    /// </summary>
    public void Play() {
        GetComponent<StagePlayStatus>().Play(stageIdx, 0);
    }
    public void AddBlockNum() {
        blockNum++;
    }
    public void DeleteBlockNum() {
        blockNum--;
        if (blockNum <= 0 && state == "none") {
            state = "clear";
            GetComponent<StagePlayStatus>().Finish(true);
        }
    }
    public void SetGameOver() {
        if (state == "none") {
            state = "gameover";
            GetComponent<StagePlayStatus>().Finish(false);
        }
    }
}
