using System.Collections.Generic;
using System.Reflection;
using OpenTK;
using Smithy;
using Xunit;

public class GameTests
{
    // The real game loop for two seconds of updates; W is held for the first one and a half.
    class Game : GameThread
    {
        public int frames;

        public object field(string name)
        {
            return typeof(GameThread).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
        }

        protected override void OnUpdateFrame(FrameEventArgs e)
        {
            if (field("snowMap") != null)
                ((Dictionary<string, bool>)field("keysDown"))["W"] = ++frames < 90;
            base.OnUpdateFrame(e);
            if (frames == 120)
                Exit();
        }
    }

    [Fact]
    public void ThePlayerWalksForwardAboveTheTerrain()
    {
        Game game = new Game();
        using (game)
        {
            game.Run(60);
        }
        Camera player = (Camera)game.field("player1Camera");
        HeightMap terrain = (HeightMap)game.field("heightMap");
        Point from = player.getLookFrom();

        Assert.Equal(1, from.distanceTo(player.getLookAt()), 6);
        Assert.True(from.getX() > 0.5, "walked " + from.getX());
        Point ground = terrain.getAsPoint(terrain.toHeightMapX(from.getX()), terrain.toHeightMapY(from.getY()));
        Assert.InRange(from.getZ() - ground.getZ(), 0.2, 1.5);
    }
}
