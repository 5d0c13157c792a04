/*
 * Plays the Game level from Levels through the Host helpers. Each test builds a stage from rows of
 * one-character cell codes. It then drives the level with Engine.Mouse, Host.Frames (1/60 s each)
 * and Engine.Contact, and reads back positions, velocities, texts and the Bar and GameManager
 * states. Host.Piece finds a piece by the position of its cell, and Host.Report waits for the
 * stage report sent to the GameServer that Host starts.
 */
using System;
using System.Linq;
using Cross.WebService;
using UnityEngine;
using Xunit;

public class GameTests {
    [Fact]
    public void StageLaysOutEachCharacterOnItsCell() {
        // The codes map to the kinds laid out below, and 0 leaves a cell empty; Host.Game fills
        // the rows not given with zeros.
        GameObject root = Host.Game(101, "123456789", "qwerty888", "9q0000000");
        string[] expected = {
            "Normal Horizontal Vertical Division Attack Unbreakable Bumper Warp Warp",
            "Warp Arrow Switch SwitchBlock SwitchBlock Windmill Warp - -",
            "Warp Warp - - - - - - -",
        };
        for (int row = 0; row < 3; row++) {
            string[] names = expected[row].Split(' ');
            for (int column = 0; column < 9; column++) {
                GameObject piece = Host.Piece(root, row, column);
                // Pieces are prefab clones, so the name without "(Clone)" gives the kind; an empty
                // cell reads "-".
                Assert.Equal(names[column], piece == null ? "-" : piece.name.Replace("(Clone)", ""));
            }
        }
        // Warps pair by index ("8" 0, "9" 1, "q" 2), the third "8" placing nothing.
        Assert.Equal(Host.Piece(root, 1, 6).transform.position, Host.Piece(root, 0, 7).GetComponent<Warp>().GetPosBuddy());
        Assert.Equal(Host.Piece(root, 2, 0).transform.position, Host.Piece(root, 0, 8).GetComponent<Warp>().GetPosBuddy());
        Assert.Equal(Host.Piece(root, 2, 1).transform.position, Host.Piece(root, 1, 0).GetComponent<Warp>().GetPosBuddy());
        // The r code places a SwitchBlock with appearOn false, and the t code one with appearOn
        // true.
        Assert.False(Host.Piece(root, 1, 3).GetComponent<BlockSwitch>().appearOn);
        Assert.True(Host.Piece(root, 1, 4).GetComponent<BlockSwitch>().appearOn);
    }

    [Fact]
    public void PaddleFollowsTheMouseWithinItsLimitsAndFreezesWhenHit() {
        Host.Game(102);
        Transform bar = Host.Bar.transform;
        Engine.Mouse(new Vector2(1f, 0), true, false);
        Host.Frames(1);
        // The held mouse sets the paddle's x at once, while its y stays at -2.5.
        Assert.Equal(new Vector3(1f, -2.5f, 0), bar.position);
        Engine.Mouse(new Vector2(5f, 0), true, false);
        Host.Frames(1);
        // The x is kept within -2.25 to 2.25, so mouse positions of 5 and -5 stop at the edges.
        Assert.Equal(2.25f, bar.position.x);
        Engine.Mouse(new Vector2(-5f, 0), true, false);
        Host.Frames(1);
        Assert.Equal(-2.25f, bar.position.x);

        var bullet = new GameObject("Bullet");
        bullet.AddComponent<Bullet>();
        Host.Frames(1);
        Engine.Contact(bullet, Host.Bar);
        // A bullet touching the paddle plays Damage and freezes the paddle.
        Assert.True(Host.Bar.GetComponent<Animation>().IsPlaying("Damage"));
        Engine.Mouse(new Vector2(0, 0), true, false);
        Host.Frames(55);
        // It is still frozen 55 frames (about 0.92 s) later but reaches the mouse's 0 after 65
        // frames (about 1.08 s), so the freeze ends in between.
        Assert.Equal(-2.25f, bar.position.x);
        Host.Frames(10);
        Assert.Equal(0f, bar.position.x);
    }

    [Fact]
    public void ReleaseOnThePaddleLaunchesOneBallAndStartsThePlay() {
        GameObject root = Host.Game(103, "100000000");
        // A release at x 1 is away from the paddle, which does not follow an unheld mouse, so it
        // launches nothing.
        Engine.Mouse(new Vector2(1f, -2.5f), false, true);
        Host.Frames(2);
        Assert.Empty(Host.Balls(root));
        Host.Release();
        GameObject ball = Assert.Single(Host.Balls(root));
        // The ball starts at y -2.1, which is 0.4 above the paddle.
        Host.AssertNear(-2.1f, ball.transform.position.y);
        // The ball leaves up and to the left at 45°: sin and cos of π/4 are both about 0.707, so
        // each axis gets about 0.707 × BallSpeed.
        Host.AssertNear(-Levels.BallSpeed * Mathf.Sin(Mathf.PI / 4), ball.rigidbody2D.velocity.x);
        Host.AssertNear(Levels.BallSpeed * Mathf.Cos(Mathf.PI / 4), ball.rigidbody2D.velocity.y);
        Host.Release();
        Assert.Single(Host.Balls(root));
        // Leaving the level mid-play reports the play that the launch started.
        UnityEngine.Object.Destroy(root);
        Host.Frames(1);
        Assert.NotNull(Host.Report(103, Service.StageResultType.Interruption));
    }

    [Fact]
    public void BallBouncesOffThePaddleByTheHitOffset() {
        GameObject root = Host.Game(104);
        Host.Release();
        GameObject ball = Host.Balls(root)[0];
        // The paddle is still at x 0, so this puts the ball 0.2 right of its centre.
        ball.transform.position = new Vector3(0.2f, -2.3f, -1);
        Engine.Contact(ball, Host.Bar);
        // That offset sends the ball at full BallSpeed, 0.3 rad to the right of straight up.
        Host.AssertNear(Levels.BallSpeed * Mathf.Sin(0.3f), ball.rigidbody2D.velocity.x);
        Host.AssertNear(Levels.BallSpeed * Mathf.Cos(0.3f), ball.rigidbody2D.velocity.y);
        Assert.True(ball.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void FlatAndVerticalPathsArrowsWarpsPauseAndTint() {
        GameObject root = Host.Game(105, "8w0000008");
        Host.Release();
        GameObject ball = Host.Balls(root)[0];
        Rigidbody2D body = ball.rigidbody2D;
        GameObject wall = GameObject.Find("WallLeft");
        body.velocity = new Vector2(3f, 0.5f);
        // A nearly flat path of (3, 0.5) leaves the left wall with a y of -1.
        Engine.Contact(ball, wall);
        Host.AssertNear(-1f, body.velocity.y);
        ball.transform.position = new Vector3(-1f, 0, -1);
        body.velocity = new Vector2(0.5f, 3f);
        // A nearly vertical path of (0.5, 3) leaves it with an x of 2.
        Engine.Contact(ball, wall);
        Host.AssertNear(2f, body.velocity.x);

        // A warp or an arrow acts once a second has passed since the last one.
        Host.Frames(61);
        // Touching the warp in column 0 moves the ball to its pair in column 8.
        Engine.Contact(ball, Host.Piece(root, 0, 0));
        Assert.Equal(Host.Piece(root, 0, 8).transform.position, ball.transform.position);
        GameObject arrow = Host.Piece(root, 0, 1);
        arrow.transform.localRotation = Quaternion.Euler(0, 0, 90);
        // This contact comes straight after the warp, so the arrow does nothing and x keeps the 2
        // from the wall.
        Engine.Contact(ball, arrow);
        Host.AssertNear(2f, body.velocity.x);
        Host.Frames(61);
        // A second later the arrow, turned 90° about z, sends the ball left along x at full
        // BallSpeed with no y.
        Engine.Contact(ball, arrow);
        Host.AssertNear(-Levels.BallSpeed, body.velocity.x);
        Host.AssertNear(0f, body.velocity.y);

        GameManager gameManager = root.GetComponent<GameManager>();
        Vector2 before = body.velocity;
        gameManager.SetPause(true);
        Host.Frames(2);
        Assert.Equal(new Vector2(0, 0), body.velocity);
        gameManager.SetPause(false);
        Host.Frames(1);
        // Unpausing restores exactly the velocity the ball had before the pause.
        Assert.Equal(before, body.velocity);

        Host.Catch("Penetration");
        // Catching Penetration tints the ball to red 1, with green and blue at 0.65.
        Assert.Equal(new Color(1f, 0.65f, 0.65f, 1), ball.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void BallBreaksBlocksForScorePlusCombo() {
        GameObject root = Host.Game(106, "111000000");
        Host.Release();
        GameObject ball = Host.Balls(root)[0];
        GameObject first = Host.Piece(root, 0, 0);
        Engine.Contact(ball, first);
        Assert.True(first.GetComponent<AudioSource>().isPlaying);
        // A second hit in the frame it breaks breaks nothing more.
        Engine.Contact(ball, first);
        Host.Frames(1);
        // By the next frame the block is destroyed and compares equal to null, and the single
        // break scored 100.
        Assert.True(first == null);
        Assert.Equal("SCORE:100", Host.Text("Score"));
        // A second block in a row is worth 200, which takes the score from 100 to 300.
        Engine.Contact(ball, Host.Piece(root, 0, 1));
        Host.Frames(1);
        Assert.Equal("SCORE:300", Host.Text("Score"));
        // The two breaks leave anywhere from none to two drops tagged with one of Levels.DropTags.
        Assert.InRange(root.GetComponentsInChildren<Collider2D>().Count(c => Levels.DropTags.Contains(c.gameObject.tag)), 0, 2);
    }

    [Fact]
    public void MovingAttackDivisionAndPenetrationBlocks() {
        GameObject root = Host.Game(107, "200000003", "500000000", "400000000", "100000000");
        Transform horizontal = Host.Piece(root, 0, 0).transform;
        Transform vertical = Host.Piece(root, 0, 8).transform;
        GameObject division = Host.Piece(root, 2, 0);
        GameObject normal = Host.Piece(root, 3, 0);
        Host.Frames(60);
        // Starting from column 0's x of -2, the horizontal block has moved about one unit right in
        // one second.
        Assert.InRange(horizontal.position.x, -1.1f, -0.9f);
        float y = vertical.position.y;
        Host.Frames(1);
        Assert.True(vertical.position.y < y);
        horizontal.position = new Vector3(1.99f, horizontal.position.y, 0);
        Host.Frames(2);
        // It is placed at 1.99 while heading right, and two frames later it is no further right,
        // so it turns back at about 2 instead of passing it.
        Assert.InRange(horizontal.position.x, 1.9f, 1.99f);

        // Attack blocks fire only while a ball is in play.
        Func<int> bullets = () => root.GetComponentsInChildren<Bullet>().Length;
        Assert.Equal(0, bullets());
        Host.Release();
        Host.Frames(60);
        Assert.Equal(1, bullets());

        GameObject ball = Host.Balls(root)[0];
        Func<int> pieces = () => root.GetComponentsInChildren<BlockDivisionC>().Length;
        // Each hit on the division block adds one BlockDivisionC under the root: 1 after the first
        // hit and 2 after the second.
        Engine.Contact(ball, division);
        Host.Frames(1);
        Assert.Equal(1, pieces());
        Engine.Contact(ball, division);
        Host.Frames(1);
        Assert.Equal(2, pieces());

        // A frame after Penetration is caught, block colliders become triggers, and a contact
        // still breaks the block.
        Host.Catch("Penetration");
        Host.Frames(1);
        Assert.True(normal.GetComponent<Collider2D>().isTrigger);
        Engine.Contact(ball, normal);
        Host.Frames(1);
        Assert.True(normal == null);
    }

    [Fact]
    public void DropsCaughtByThePaddleGiveTheirPowerUps() {
        GameObject root = Host.Game(108, "100000000");
        Host.Release();
        Bar bar = Host.Bar.GetComponent<Bar>();
        Host.Catch("Up");
        // Up adds a life, which takes BALL from 3 to 4.
        Assert.Equal("BALL:4", Host.Text("BallNum"));
        Host.Catch("Division");
        // Division turns the one ball in play into three.
        Assert.Equal(3, Host.Balls(root).Length);
        Host.Catch("Expand");
        Host.Frames(60);
        // A second after Expand, the paddle's x scale has grown to 1.5.
        Host.AssertNear(1.5f, Host.Bar.transform.localScale.x);
        Host.Catch("Penetration");
        // The paddle holds only one state, so Penetration replaces Expand.
        Assert.Equal("Penetration", bar.GetState());
        Host.Catch("Emergence");
        Host.Catch("Emergence");
        // A second Emergence while the first is out adds no second EmergenceObject.
        Assert.Single(Enumerable.Range(0, root.transform.childCount), i => root.transform.GetChild(i).name == "EmergenceObject(Clone)");
        Host.Catch("Attack");
        Host.Frames(30);
        // Half a second after Attack, exactly one bullet tagged BulletPlayer exists.
        Assert.Single(root.GetComponentsInChildren<Bullet>(), b => b.gameObject.tag == "BulletPlayer");
        Host.Catch("Adsorption");
        Assert.Equal("Adsorption", bar.GetState());
    }

    [Fact]
    public void PowerUpsEndAfterFifteenSecondsOrWithNoBallInPlay() {
        GameObject root = Host.Game(109, "100000000");
        Host.Release();
        Bar bar = Host.Bar.GetComponent<Bar>();
        Host.Catch("Expand");
        Host.Frames(14 * 60);
        Assert.Equal("Expand", bar.GetState());
        // 14 s plus 61 frames is just over 15 s, and by then Expand has ended.
        Host.Frames(61);
        Assert.Equal("none", bar.GetState());
        Host.Frames(61);
        // A second later the paddle is back to scale 1.
        Host.AssertNear(1f, Host.Bar.transform.localScale.x);

        Host.Catch("Penetration");
        // Losing the only ball ends Penetration within two frames, well before its 15 s are up.
        Engine.Contact(Host.Balls(root)[0], GameObject.Find("DeadLine"));
        Host.Frames(2);
        Assert.Equal("none", bar.GetState());
    }

    [Fact]
    public void AdsorptionHoldsCaughtBallsUntilAReleaseOnThePaddle() {
        GameObject root = Host.Game(110, "100000000");
        Host.Release();
        Host.Catch("Adsorption");
        Host.Frames(30);
        GameObject ball = Host.Balls(root)[0];
        ball.transform.position = new Vector3(0.2f, -2.3f, -1);
        // The ball meets the paddle 0.2 right of the paddle's centre.
        Engine.Contact(ball, Host.Bar);
        // The caught ball turns kinematic, so physics no longer moves it.
        Assert.True(ball.rigidbody2D.isKinematic);
        Engine.Mouse(new Vector2(1.5f, 0), true, false);
        Host.Frames(2);
        // While held, the ball moves with the paddle and keeps its offset: the paddle at 1.5 puts
        // it at 1.7, at the same y.
        Host.AssertNear(1.7f, ball.transform.position.x);
        Host.AssertNear(-2.3f, ball.transform.position.y);
        Engine.Mouse(Host.Bar.transform.position, false, true);
        Host.Frames(1);
        Assert.False(ball.rigidbody2D.isKinematic);
        // Once released, it leaves as a bounce from a 0.2 offset would, 0.3 rad to the right of
        // straight up.
        Host.AssertNear(Levels.BallSpeed * Mathf.Sin(0.3f), ball.rigidbody2D.velocity.x);
    }

    [Fact]
    public void LosingEveryLifeEndsTheGame() {
        GameObject root = Host.Game(111, "111000000");
        GameManager gameManager = root.GetComponent<GameManager>();
        Assert.Equal("BALL:3", Host.Text("BallNum"));
        Host.Release();
        Engine.Contact(Host.Balls(root)[0], Host.Piece(root, 0, 0));
        // With BALL at 3, losses 1 to 3 count it down to 0 while play goes on, and the fourth loss
        // ends the game.
        for (int lost = 1; lost <= 4; lost++) {
            if (lost > 1) {
                Host.Release();
            }
            GameObject ball = Host.Balls(root)[0];
            if (lost == 2) {
                // The combo went back to 0 with the first lost life.
                Engine.Contact(ball, Host.Piece(root, 0, 1));
                Host.Frames(1);
                // The score is 100 for the first block plus 100 for this one; a carried-over combo
                // would have made this block worth 200.
                Assert.Equal("SCORE:200", Host.Text("Score"));
            }
            Engine.Contact(ball, GameObject.Find("DeadLine"));
            Host.Frames(1);
            Assert.True(ball == null);
            // Math.Max keeps the expected count at 0 for the fourth loss.
            Assert.Equal("BALL:" + Math.Max(3 - lost, 0), Host.Text("BallNum"));
            Assert.Equal(lost < 4 ? "none" : "gameover", gameManager.GetState());
        }
        Assert.Equal("SCORE:200", Host.Text("Score"));
        Assert.NotNull(Host.Report(111, Service.StageResultType.Failure));
    }

    [Fact]
    public void BreakingTheLastBlockClearsTheStage() {
        GameObject root = Host.Game(112, "100000000");
        GameManager gameManager = root.GetComponent<GameManager>();
        Host.Release();
        // 150 frames are 2.5 s of play after the launch.
        Host.Frames(150);
        GameObject ball = Host.Balls(root)[0];
        Engine.Contact(ball, Host.Piece(root, 0, 0));
        // The state turns to clear on the contact itself, before any frame runs.
        Assert.Equal("clear", gameManager.GetState());
        Host.Frames(1);
        Assert.True(ball == null);
        // The report gives play time in whole seconds, so about 2.5 s reads "2".
        Assert.Equal("2", Host.Report(112, Service.StageResultType.Success).Form["playTime"]);
    }

    [Fact]
    public void SwitchSwapsSwitchBlocksAndPauseStopsPlay() {
        // The cells hold a switch in column 0, an r block in 2, a t block in 4 and a horizontal
        // mover in 6.
        GameObject root = Host.Game(113, "e0r0t0200");
        GameObject shown = Host.Piece(root, 0, 2);
        GameObject hidden = Host.Piece(root, 0, 4);
        Transform horizontal = Host.Piece(root, 0, 6).transform;
        Host.Release();
        Assert.Equal(1f, shown.transform.localScale.x);
        Assert.Equal(0f, hidden.transform.localScale.x);
        Assert.True(hidden.GetComponent<Collider2D>().isTrigger);
        Engine.Contact(Host.Balls(root)[0], Host.Piece(root, 0, 0));
        // Hitting the switch swaps the two blocks: r shrinks to scale 0, while t grows to 1 and
        // its collider stops being a trigger.
        Host.Frames(1);
        Assert.Equal(0f, shown.transform.localScale.x);
        Assert.Equal(1f, hidden.transform.localScale.x);
        Assert.False(hidden.GetComponent<Collider2D>().isTrigger);

        GameManager gameManager = root.GetComponent<GameManager>();
        gameManager.SetPause(true);
        var bullet = new GameObject("Bullet");
        bullet.AddComponent<Bullet>();
        float x = horizontal.position.x;
        Engine.Mouse(new Vector2(1.5f, 0), true, false);
        // Through 30 paused frames nothing moves: not the block, the new bullet, the paddle
        // (despite the mouse held at 1.5) or the ball.
        Host.Frames(30);
        Assert.Equal(x, horizontal.position.x);
        Assert.Equal(0f, bullet.transform.position.y);
        Assert.Equal(0f, Host.Bar.transform.position.x);
        Assert.Equal(new Vector2(0, 0), Host.Balls(root)[0].rigidbody2D.velocity);
        gameManager.SetPause(false);
        Host.Frames(1);
        // One frame after unpausing, everything moves again, and the paddle jumps straight to the
        // mouse's 1.5.
        Assert.NotEqual(x, horizontal.position.x);
        Assert.True(bullet.transform.position.y < 0);
        Assert.Equal(1.5f, Host.Bar.transform.position.x);
    }

    [Fact]
    public void ColourDriftsWithinItsRangeAndEffectFades() {
        Host.Reset();
        var colored = new GameObject("Colored");
        colored.AddComponent<SpriteRenderer>();
        ColorController controller = colored.AddComponent<ColorController>();
        controller.RedBase = controller.GreenBase = controller.BlueBase = 0.5f;
        controller.Difference = 0.1f;
        var faded = new GameObject("Faded");
        faded.AddComponent<SpriteRenderer>();
        faded.AddComponent<Effect>();
        Host.Frames(15);
        // A quarter second in, Effect's alpha is 0.5, and by 2.5 s it has reached 0.
        Host.AssertNear(0.5f, faded.GetComponent<SpriteRenderer>().color.a);
        Host.Frames(135);
        Assert.Equal(0f, faded.GetComponent<SpriteRenderer>().color.a);
        Color color = colored.GetComponent<SpriteRenderer>().color;
        foreach (float channel in new[] { color.r, color.g, color.b }) {
            // Each channel drifts within its base of 0.5 ± Difference, which is 0.4 to 0.6, and
            // the check allows 0.01 of slack each way.
            Assert.InRange(channel, 0.39f, 0.61f);
        }
        Assert.Equal(1f, color.a);
    }
}
