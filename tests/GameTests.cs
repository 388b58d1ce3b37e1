/*
 * Drives the game window through its real update and render paths and checks the results by
 * reading and writing GameThread's private fields through reflection. One test runs the loop with
 * W held, then checks the player camera against the height map. The other flattens the terrain,
 * renders one frame from the bird's-eye camera and compares two sampled pixels.
 */
using System.Collections.Generic;
using System.Reflection;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Smithy;
using Xunit;

public class GameTests
{
    // The real game loop for two seconds of updates; W is held for the first one and a half.
    class Game : GameThread
    {
        /// <summary>
        /// Counts updates only once snowMap is set, so the 90 and 120 thresholds are measured from
        /// that point, not from the first update.
        /// </summary>
        public int frames;

        /// <summary>
        /// Looks up a non-public instance field declared on GameThread itself; GetField returns
        /// null for any other name, and the call then throws.
        /// </summary>
        public object field(string name)
        {
            return typeof(GameThread).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
        }

        public void set(string name, object value)
        {
            typeof(GameThread).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, value);
        }

        protected override void OnUpdateFrame(FrameEventArgs e)
        {
            // W is down for counts 1 to 89 and released from 90 on.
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

        // Walking must keep the look-at point exactly one unit from the eye.
        Assert.Equal(1, from.distanceTo(player.getLookAt()), 6);
        Assert.True(from.getX() > 0.5, "walked " + from.getX());
        // The eye's height above the terrain cell beneath it must stay between 0.2 and 1.5.
        Point ground = terrain.getAsPoint(terrain.toHeightMapX(from.getX()), terrain.toHeightMapY(from.getY()));
        Assert.InRange(from.getZ() - ground.getZ(), 0.2, 1.5);
    }

    [Fact]
    public void FlatTerrainIsLitTheSameAllOver()
    {
        using (Game game = new Game())
        {
            HeightMap terrain = (HeightMap)game.field("heightMap");
            HeightMap snow = new HeightMap(128, 128, terrain);
            for (uint x = 0; x < 128; x++)
                for (uint y = 0; y < 128; y++)
                {
                    terrain.setHeightAt(x, y, 0);
                    snow.setHeightAt(x, y, -0.2);
                }
            game.set("snowMap", snow);
            game.set("currentCamera", game.field("birdsEyeCamera"));
            game.set("viewport_width", game.Width);
            game.set("viewport_height", game.Height);
            game.Render(0);

            byte[] left = new byte[3], right = new byte[3];
            // Samples the middle row at one quarter and three quarters of the width; on flat
            // ground the green values must agree within 30.
            GL.ReadPixels(game.Width / 4, game.Height / 2, 1, 1, PixelFormat.Rgb, PixelType.UnsignedByte, left);
            GL.ReadPixels(game.Width * 3 / 4, game.Height / 2, 1, 1, PixelFormat.Rgb, PixelType.UnsignedByte, right);
            Assert.True(right[1] > 100, "green " + right[1]);
            Assert.InRange(left[1], right[1] - 30, right[1] + 30);
        }
    }
}
