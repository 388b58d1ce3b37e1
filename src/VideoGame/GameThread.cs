/*
 * Runs a snow game in an OpenTK window on two threads. The window's own thread handles input
 * events and OnUpdateFrame, which steers player1Camera, fires projectiles and digs, mounds or
 * melts snow in the snowMap height field. A background thread started in OnLoad owns the OpenGL
 * context and repeats Update then Render until exit is set. Update moves falling snowflakes and
 * projectiles and raises snowMap where they land, while Render draws the particles and both height
 * maps from currentCamera. update_lock guards the viewport fields and the two particle lists that
 * both threads touch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using System.Diagnostics;
using Key = OpenTK.Input.Key;
using Vector3 = OpenTK.Vector3;

namespace Smithy
{
    /// <summary>
    /// Extends GameWindow so its loop raises OnLoad, OnUpdateFrame, OnRenderFrame and OnUnload;
    /// actual drawing is moved off that loop onto rendering_thread.
    /// </summary>
    public class GameThread : GameWindow
    {
        /// <summary>
        /// Set by Resize under update_lock and cleared by Render once it has applied GL.Viewport
        /// with viewport_width and viewport_height, so the viewport is only reset after a size
        /// change.
        /// </summary>
        private bool viewport_changed = true;
        private int viewport_width;
        private int viewport_height;
        private int position_x, position_y, position_z;
        private float position_dx, position_dy, position_dz;
        /// <summary>
        /// Set by OnUnload to end the while loop in RenderLoop, which then releases the GL context
        /// before OnUnload's Join returns.
        /// </summary>
        private bool exit = false;
        private Thread rendering_thread;
        /// <summary>
        /// Shared by the window thread (Resize, OnUpdateFrame) and rendering_thread (Update,
        /// Render) around the viewport fields, hammerProjectiles and Particles.
        /// </summary>
        private readonly object update_lock = new object();
        /// <summary>
        /// Restarted on every OnUpdateFrame, so its elapsed time becomes the per-update time_diff
        /// in seconds.
        /// </summary>
        private Stopwatch stopwatch = new Stopwatch();

        private Camera player1Camera = new Camera(
            new Point(1, 0, 1),
            new Point(0, 0, 1),
            new Vector(0, 0, 1)
        );
        private Camera birdsEyeCamera = new Camera(
            new Point(0, 0, 0),
            new Point(0, -5, 10),
            new Vector(0, 1, 0)
        );
        /// <summary>
        /// The camera Render views from; keys 1 and 2 switch it, while all movement keys act on
        /// player1Camera whichever camera is shown.
        /// </summary>
        private Camera currentCamera;
        /// <summary>
        /// Distance per second for W, S, A and D moves; B raises it and N shrinks it.
        /// </summary>
        private float player1Speed = 1f;

        private Bitmap snowflakeImage;
        private int snowflakeCount = 256;
        /// <summary>
        /// Seconds between the last two OnUpdateFrame calls; every key action scales its change by
        /// this so rates are per second.
        /// </summary>
        private double time_diff = 0.0001;
        /// <summary>
        /// Keyed by Key.ToString() names such as "Number1"; entries read in OnUpdateFrame are
        /// seeded in the constructor because the Dictionary indexer throws on a missing key.
        /// </summary>
        private Dictionary<string, bool> keysDown = new Dictionary<string, bool>();
        private List<Particle> Particles = new List<Particle>();

        /// <summary>
        /// 128 by 128 terrain; snowMap is later built over it with the same size so one pair of map
        /// indices addresses both.
        /// </summary>
        private HeightMap heightMap = new HeightMap(128, 128, null);
        private HeightMap snowMap;

        private Random rand = new Random();
        /// <summary>
        /// A value type, so code that edits a list element must copy it out, change the copy and
        /// store it back.
        /// </summary>
        struct Particle
        {
            public Vector3 Position, Velocity;
            public double Radius;
            public Color Color;
        }
        /// <summary>
        /// Red shots fired with Space; added on the window thread and moved and drawn on
        /// rendering_thread, always under update_lock.
        /// </summary>
        List<Particle> hammerProjectiles = new List<Particle>();

        public GameThread() : base(600, 600)
        {
            // Records the key as held; Escape closes the window, which leads to OnUnload.
            Keyboard.KeyDown += (object sender, KeyboardKeyEventArgs e) => {
                keysDown[e.Key.ToString()] = true;
                if (e.Key == Key.Escape)
                {
                    Exit();
                }
            };
            // Records the key as released; F11 toggles between fullscreen and normal on release.
            Keyboard.KeyUp += (object sender, KeyboardKeyEventArgs e) => {
                keysDown[e.Key.ToString()] = false;
                if (e.Key == Key.F11)
                {
                    if (this.WindowState == WindowState.Fullscreen)
                    {
                        this.WindowState = WindowState.Normal;
                    }
                    else
                    {
                        this.WindowState = WindowState.Fullscreen;
                    }
                }
            };
            // Stores the new size for Render to apply on the thread that owns the GL context,
            // since GL calls are made only there.
            this.Resize += (object sender, EventArgs e) => {
                lock (update_lock)
                {
                    viewport_changed = true;
                    viewport_width = Width;
                    viewport_height = Height;
                }
            };

            // Every key OnUpdateFrame reads is given a false entry here so lookups succeed before
            // that key is ever pressed.
            keysDown["Up"] = false;
            keysDown["Down"] = false;
            keysDown["Left"] = false;
            keysDown["Right"] = false;
            keysDown["W"] = false;
            keysDown["S"] = false;
            keysDown["A"] = false;
            keysDown["D"] = false;
            keysDown["Space"] = false;
            keysDown["X"] = false;
            keysDown["C"] = false;
            keysDown["V"] = false;
            keysDown["B"] = false;
            keysDown["N"] = false;
            keysDown["Number1"] = false;
            keysDown["Number2"] = false;

            this.currentCamera = player1Camera;

            // The snowflake bitmap is expected next to the running assembly.
            string snowFlakeFilePath = Path.Combine(Path.GetDirectoryName(typeof(GameThread).Assembly.Location), "Snowflake.bmp");

            try
            {
                // Only a missing file is caught: a message box is shown and construction goes on
                // with snowflakeImage left null.
                this.snowflakeImage = new Bitmap(Bitmap.FromFile(snowFlakeFilePath));
            }
            catch (FileNotFoundException)
            {
                MessageBox.Show("Unable to locate resource: " + snowFlakeFilePath);
            }

            stopwatch.Start();
        }

        /// <summary>
        /// Releases the GL context from the window thread so RenderLoop can make it current on the
        /// new background thread.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            Context.MakeCurrent(null);
            rendering_thread = new Thread(RenderLoop);
            rendering_thread.IsBackground = true;
            rendering_thread.Start();
        }

        /// <summary>
        /// Stops and waits for the render thread before the base class tears down the window and
        /// its context.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            exit = true;
            rendering_thread.Join();
            base.OnUnload(e);
        }

        protected override void OnUpdateFrame(FrameEventArgs e)
        {
            // Elapsed seconds since the previous call; for example 60 updates a second give about
            // 0.0167.
            time_diff = stopwatch.Elapsed.TotalSeconds;
            stopwatch.Reset();
            stopwatch.Start();

            if (keysDown["Up"])
            {
                this.player1Camera.incrementPitch(time_diff);
            }
            if (keysDown["Down"])
            {
                this.player1Camera.incrementPitch(-time_diff);
            }
            if (keysDown["Left"])
            {
                this.player1Camera.incrementHeading(time_diff);
            }
            if (keysDown["Right"])
            {
                this.player1Camera.incrementHeading(-time_diff);
            }
            // One projectile is fired from the camera position with velocity equal to the look-at
            // point minus the look-from point, so its starting speed is that vector's length;
            // clearing the flag makes each KeyDown fire once.
            if (keysDown["Space"])
            {
                Particle particle = new Particle();
                particle.Position = this.player1Camera.getLookFrom().asVector3();
                particle.Velocity = new Vector(this.player1Camera.getLookAt()).subtract(new Vector(this.player1Camera.getLookFrom())).asVector3();
                particle.Color = Color.Red;
                lock (update_lock)
                {
                    hammerProjectiles.Add(particle);
                }
                keysDown["Space"] = false;
            }
            // Walking forward also melts the snow cell under the player at 2 units per second, but
            // only while that snow lies above the terrain height at the same cell.
            if (keysDown["W"])
            {
                this.player1Camera.moveForward(player1Speed * time_diff);
                double meltSpeed = 2.0;
                uint mapX = this.heightMap.toHeightMapX(this.player1Camera.getLookFrom().getX());
                uint mapY = this.heightMap.toHeightMapY(this.player1Camera.getLookFrom().getY());
                if (mapX < this.heightMap.getWidth() && mapY < this.heightMap.getLength())
                    if (this.snowMap.getHeightAt(mapX, mapY) > this.heightMap.getHeightAt(mapX, mapY))
                        this.snowMap.setHeightAt(mapX, mapY, this.snowMap.getHeightAt(mapX, mapY) - meltSpeed * time_diff);
            }
            // Same melting as W while moving backward.
            if (keysDown["S"])
            {
                this.player1Camera.moveForward(player1Speed * -time_diff);
                double meltSpeed = 2.0;
                uint mapX = this.heightMap.toHeightMapX(this.player1Camera.getLookFrom().getX());
                uint mapY = this.heightMap.toHeightMapY(this.player1Camera.getLookFrom().getY());
                if (mapX < this.heightMap.getWidth() && mapY < this.heightMap.getLength())
                    if (this.snowMap.getHeightAt(mapX, mapY) > this.heightMap.getHeightAt(mapX, mapY))
                        this.snowMap.setHeightAt(mapX, mapY, this.snowMap.getHeightAt(mapX, mapY) - meltSpeed * time_diff);
            }
            if (keysDown["A"])
            {
                this.player1Camera.moveRight(player1Speed * -time_diff);
            }
            if (keysDown["D"])
            {
                this.player1Camera.moveRight(player1Speed * time_diff);
            }

            // Casts a ray straight down from the player to find the ground height under them.
            Ray ray = new Ray(this.player1Camera.getLookFrom(), new Vector(0, 0, -1));
            Geometry geometry = this.heightMap.findIntersectionWith(ray);
            double lastZ = 0;
            // Before RenderLoop builds snowMap only the terrain hit is used; afterwards the
            // terrain hit is kept in lastZ and the snow hit replaces geometry.
            if (this.snowMap != null)
            {
                if (geometry is Point)
                {
                    lastZ = ((Point)geometry).getZ();
                }
                geometry = this.snowMap.findIntersectionWith(ray);
            }

            if (geometry is Point)
            {
                Point intersection = (Point)geometry;
                // Blends 25% terrain with 75% snow height; terrain 1.0 and snow 2.0 give 0.25 +
                // 1.5 = 1.75. If the snow ray misses, no adjustment happens.
                double carry = 0.75;
                intersection.setZ((1 - carry) * lastZ + carry * intersection.getZ());
                // Raises the camera in 0.05 steps until it is at least 0.5 above the ground, so a
                // sudden rise is taken in one update; above 0.7 it drops by only one step per
                // update, so descent is gradual.
                while (this.player1Camera.getLookFrom().getZ() < (intersection.getZ() + 0.5))
                {
                    this.player1Camera.moveUp(0.05);
                }
                if (this.player1Camera.getLookFrom().getZ() > (intersection.getZ() + 0.5 + 0.2))
                {
                    this.player1Camera.moveUp(-0.05);
                }
            }
            // Digs at 8 units per second in the player's cell, only while snow is above terrain
            // there, and at 4 units per second in the four neighbouring cells without that check;
            // each neighbour is touched only when its index stays inside the map.
            if (keysDown["C"])
            {
                double digSpeed = 8.0;
                uint mapX = this.heightMap.toHeightMapX(this.player1Camera.getLookFrom().getX());
                uint mapY = this.heightMap.toHeightMapY(this.player1Camera.getLookFrom().getY());
                if (mapX < this.heightMap.getWidth() && mapY < this.heightMap.getLength())
                {
                    if (this.snowMap.getHeightAt(mapX, mapY) > this.heightMap.getHeightAt(mapX, mapY))
                        this.snowMap.setHeightAt(mapX, mapY, this.snowMap.getHeightAt(mapX, mapY) - digSpeed * time_diff);
                    if (mapX > 1)
                        this.snowMap.setHeightAt(mapX - 1, mapY, this.snowMap.getHeightAt(mapX - 1, mapY) - (digSpeed / 2.0) * time_diff);
                    if (mapY > 1)
                        this.snowMap.setHeightAt(mapX, mapY - 1, this.snowMap.getHeightAt(mapX, mapY - 1) - (digSpeed / 2.0) * time_diff);
                    if ((mapX + 1) < this.snowMap.getWidth())
                        this.snowMap.setHeightAt(mapX + 1, mapY, this.snowMap.getHeightAt(mapX + 1, mapY) - (digSpeed / 2.0) * time_diff);
                    if ((mapY + 1) < this.snowMap.getLength())
                        this.snowMap.setHeightAt(mapX, mapY + 1, this.snowMap.getHeightAt(mapX, mapY + 1) - (digSpeed / 2.0) * time_diff);
                }
            }
            // Piles snow at 8 units per second in the player's cell and 4 units per second in the
            // four neighbours, with the same index limits as digging.
            if (keysDown["V"])
            {
                double moundSpeed = 8.0;
                uint mapX = this.heightMap.toHeightMapX(this.player1Camera.getLookFrom().getX());
                uint mapY = this.heightMap.toHeightMapY(this.player1Camera.getLookFrom().getY());
                if (mapX < this.heightMap.getWidth() && mapY < this.heightMap.getLength())
                {
                    this.snowMap.setHeightAt(mapX, mapY, this.snowMap.getHeightAt(mapX, mapY) + moundSpeed * time_diff);
                    if (mapX > 1)
                        this.snowMap.setHeightAt(mapX - 1, mapY, this.snowMap.getHeightAt(mapX - 1, mapY) + (moundSpeed / 2.0) * time_diff);
                    if (mapY > 1)
                        this.snowMap.setHeightAt(mapX, mapY - 1, this.snowMap.getHeightAt(mapX, mapY - 1) + (moundSpeed / 2.0) * time_diff);
                    if ((mapX + 1) < this.snowMap.getWidth())
                        this.snowMap.setHeightAt(mapX + 1, mapY, this.snowMap.getHeightAt(mapX + 1, mapY) + (moundSpeed / 2.0) * time_diff);
                    if ((mapY + 1) < this.snowMap.getLength())
                        this.snowMap.setHeightAt(mapX, mapY + 1, this.snowMap.getHeightAt(mapX, mapY + 1) + (moundSpeed / 2.0) * time_diff);
                }
            }
            // Speed grows by 0.1 per second held.
            if (keysDown["B"])
            {
                this.player1Speed += (float)(0.1 * time_diff);
            }
            // Shrinks by 1% per update, so the rate depends on the update rate: 60 updates give
            // 0.99^60, about 0.55 of the speed.
            if (keysDown["N"])
            {
                this.player1Speed *= 0.99f;
            }

            if (keysDown["Number1"])
            {
                this.currentCamera = player1Camera;
            }
            if (keysDown["Number2"])
            {
                this.currentCamera = birdsEyeCamera;
            }
        }

        /// <summary>
        /// Drawing happens in RenderLoop on rendering_thread; this only yields so the base loop
        /// does not spin.
        /// </summary>
        protected override void OnRenderFrame(FrameEventArgs e)
        {
            Thread.Sleep(1);
        }

        /// <summary>
        /// Runs on rendering_thread: takes the GL context, builds snowflakes and snowMap, then
        /// alternates Update and Render until exit is set.
        /// </summary>
        private void RenderLoop()
        {
            MakeCurrent();
            VSync = VSyncMode.On;

            // Creates snowflakeCount flakes once; flakes are later respawned rather than removed,
            // so the count stays fixed.
            for (int i = 0; i < this.snowflakeCount; i++)
            {
                Particle particle = new Particle();
                float DROP_AREA = 2;
                // The expression is 4r - 1, so X and Y fall in [-1, 3) and Z in [6, 12); the fall
                // speed is between 0.5 and 0.6 per second.
                particle.Position = new Vector3(DROP_AREA * (float)rand.NextDouble() * 2 - 1, DROP_AREA * (float)rand.NextDouble() * 2 - 1, (float)rand.NextDouble() * 6f + 6);
                particle.Velocity.Z = -0.5f - ((float)rand.NextDouble() * 0.1f);
                particle.Color = Color.White;
                this.Particles.Add(particle);
            }

            // posDistribution is 0, so the random term adds nothing and every snow cell starts
            // exactly 0.2 below the terrain at that cell.
            double posDistribution = 0;
            double heightOffset = -0.2;
            this.snowMap = new HeightMap(128, 128, this.heightMap);
            for (uint w = 0; w < this.heightMap.getWidth(); w++)
            {
                for (uint h = 0; h < this.heightMap.getLength(); h++)
                {
                    this.snowMap.setHeightAt(
                        w,
                        h,
                        this.heightMap.getHeightAt(w, h) + heightOffset + (this.rand.NextDouble() * posDistribution)
                    );
                }
            }

            // One stopwatch times the gap between Update calls and the other between Render calls;
            // each is read and then restarted so the next call gets only its own interval.
            Stopwatch stopwatchEntireLoop = new Stopwatch();
            Stopwatch stopwatchEntireUpdate = new Stopwatch();

            stopwatchEntireUpdate.Start();
            stopwatchEntireLoop.Start();

            // Set once here because these states persist in the context for every frame drawn by
            // this thread.
            GL.ClearColor(Color.Black);
            GL.Enable(EnableCap.DepthTest);
            GL.Enable(EnableCap.PointSmooth);
            GL.PointSize(16);
            while (!exit)
            {
                Update(
                    stopwatchEntireUpdate.Elapsed.TotalSeconds
                );
                stopwatchEntireUpdate.Reset();
                stopwatchEntireUpdate.Start();
                Render(
                    stopwatchEntireLoop.Elapsed.TotalSeconds
                );
                stopwatchEntireLoop.Reset();
                stopwatchEntireLoop.Start();
                SwapBuffers();
            }

            // Releases the context from this thread before it ends.
            Context.MakeCurrent(null);
        }

        /// <summary>
        /// Advances hammerProjectiles and snowflakes by time seconds under update_lock so
        /// OnUpdateFrame cannot add projectiles mid-iteration.
        /// </summary>
        private void Update(double time)
        {
            lock (update_lock)
            {
                // Holds only the last index marked in this pass, so at most one projectile is
                // removed per Update.
                int hammerProjectileToRemove = -1;
                for (int i = 0; i < this.hammerProjectiles.Count; i++)
                {
                    Particle hammerProjectile = this.hammerProjectiles[i];
                    // Gravity of 0.2 per second squared is applied to velocity before position is
                    // moved.
                    hammerProjectile.Velocity.Z -= (float)(0.2f * time);
                    hammerProjectile.Position += hammerProjectile.Velocity * (float)time;
                    if (hammerProjectile.Position.Z < -4)
                        hammerProjectileToRemove = i;
                    // The ray starts from the list element, which still holds the position from
                    // before this update's move.
                    Ray ray = new Ray(
                        new Point(
                            this.hammerProjectiles[i].Position.X,
                            this.hammerProjectiles[i].Position.Y,
                            this.hammerProjectiles[i].Position.Z
                        ),
                        new Vector(0, 0, -1)
                    );
                    Geometry geometry = this.snowMap.findIntersectionWith(ray);
                    if (geometry is Point)
                    {
                        Point intersection = (Point)geometry;
                        // A projectile within 0.25 of the snow surface below it counts as landed
                        // and is marked for removal.
                        if (Math.Abs(intersection.getZ() - this.hammerProjectiles[i].Position.Z) < 0.25)
                        {
                            hammerProjectileToRemove = i;
                            // Adds 1.0 to the landing cell and 0.6 to each in-range neighbour,
                            // leaving a mound.
                            float radius = 1.0f;
                            uint mapX = this.snowMap.toHeightMapX(this.hammerProjectiles[i].Position.X);
                            uint mapY = this.snowMap.toHeightMapY(this.hammerProjectiles[i].Position.Y);
                            this.snowMap.setHeightAt(mapX, mapY, this.snowMap.getHeightAt(mapX, mapY) + radius);
                            if (mapX > 1)
                                this.snowMap.setHeightAt(mapX - 1, mapY, this.snowMap.getHeightAt(mapX - 1, mapY) + radius * 0.6);
                            if (mapY > 1)
                                this.snowMap.setHeightAt(mapX, mapY - 1, this.snowMap.getHeightAt(mapX, mapY - 1) + radius * 0.6);
                            if ((mapX + 1) < this.snowMap.getWidth())
                                this.snowMap.setHeightAt(mapX + 1, mapY, this.snowMap.getHeightAt(mapX + 1, mapY) + radius * 0.6);
                            if ((mapY + 1) < this.snowMap.getLength())
                                this.snowMap.setHeightAt(mapX, mapY + 1, this.snowMap.getHeightAt(mapX, mapY + 1) + radius * 0.6);
                        }
                    }
                    // Stores the moved copy back, since Particle is a struct.
                    this.hammerProjectiles[i] = hammerProjectile;
                }
                if (hammerProjectileToRemove >= 0)
                {
                    hammerProjectiles.RemoveAt(hammerProjectileToRemove);
                }
                for (int i = 0; i < Particles.Count; i++)
                {
                    Particle particle = Particles[i];
                    // Flakes fall straight down, so the ray below tests the snow directly under
                    // the flake.
                    particle.Velocity.X = 0;
                    particle.Velocity.Y = 0;
                    Ray ray = new Ray(
                        new Point(
                            particle.Position.X,
                            particle.Position.Y,
                            particle.Position.Z
                        ),
                        new Vector(
                            particle.Velocity.X,
                            particle.Velocity.Y,
                            particle.Velocity.Z
                        )
                    );
                    Geometry geometry = this.snowMap.findIntersectionWith(ray);
                    bool fell = true;
                    if (geometry is Point)
                    {
                        Point intersection = (Point)geometry;
                        // Lands when the time to reach the surface is under five update intervals;
                        // at speed 0.5 and time 0.016 that means a distance below 0.04.
                        if (Math.Abs(particle.Velocity.Z) == 0 || intersection.distanceTo(new Point(particle.Position.X, particle.Position.Y, particle.Position.Z)) / Math.Abs(particle.Velocity.Z) < (time * 5))
                        {
                            double radius = 0.3;
                            uint mapX = this.snowMap.toHeightMapX(intersection.getX());
                            uint mapY = this.snowMap.toHeightMapY(intersection.getY());
                            // Each landed flake adds 0.3 to the cell it hits and is respawned at
                            // the top with a new fall speed instead of moving this update.
                            this.snowMap.setHeightAt(mapX, mapY, this.snowMap.getHeightAt(mapX, mapY) + radius);
                            float DROP_AREA = 2;
                            particle.Position = new Vector3(DROP_AREA * (float)rand.NextDouble() * 2 - 1, DROP_AREA * (float)rand.NextDouble() * 2 - 1, (float)rand.NextDouble() * 6f + 6);
                            particle.Velocity.Z = -0.5f - ((float)rand.NextDouble() * 0.1f);
                            fell = false;
                        }
                    }
                    // A flake that misses the snow and drops below -10 is moved back up to a
                    // height in [6, 8).
                    if (particle.Position.Z < -10)
                        particle.Position.Z = (float)rand.NextDouble() * 2 + 6;
                    if (fell)
                        particle.Position += particle.Velocity * (float)time;
                    // Stores the updated copy back into Particles.
                    Particles[i] = particle;
                }
            }
        }

        /// <summary>
        /// Draws one frame from currentCamera on rendering_thread; it must only run on the thread
        /// holding the GL context.
        /// </summary>
        public void Render(double time)
        {
            lock (update_lock)
            {
                if (viewport_changed)
                {
                    GL.Viewport(0, 0, viewport_width, viewport_height);
                    viewport_changed = false;
                }
            }

            // Aspect ratio is fixed at 1, so a non-square window stretches the image; the field of
            // view is 1 radian.
            float aspect_ratio = 1.0f;
            float fieldOfView = 1.0f;

            Matrix4 perspective = Matrix4.CreatePerspectiveFieldOfView(fieldOfView, aspect_ratio, 0.001f, 10000);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadMatrix(ref perspective);

            Matrix4 lookat = Matrix4.LookAt(
                this.currentCamera.getLookFrom().asVector3(),
                this.currentCamera.getLookAt().asVector3(),
                this.currentCamera.getLookUp().asVector3()
            );
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.MultMatrix(ref lookat);

            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

            // Lights
            GL.Enable(EnableCap.Light0);
            GL.Enable(EnableCap.Lighting);

            float[] light_ambient1 = { 0.4f, 0.4f, 0.4f, 1.0f };
            float[] light_diffuse1 = { 0.7f, 0.7f, 0.7f, 1.0f };
            float[] light_specular1 = { 0.4f, 0.4f, 0.4f, 1.0f };
            GL.Light(LightName.Light0, LightParameter.Ambient, light_ambient1);
            GL.Light(LightName.Light0, LightParameter.Diffuse, light_diffuse1);
            GL.Light(LightName.Light0, LightParameter.Specular, light_specular1);

            // A w of 0 makes Light0 a directional light shining from direction (1, 1, 15).
            float[] light_position1 = { 1f, 1f, 15f, 0.0f };
            GL.Light(LightName.Light0, LightParameter.Position, light_position1);

            // Snowflakes
            lock (update_lock)
            {
                // Projectiles are drawn first as plain points in their own colour.
                GL.Begin(BeginMode.Points);
                foreach (Particle particle in this.hammerProjectiles)
                {
                    GL.Color4(particle.Color);
                    GL.Vertex3(particle.Position);
                }
                GL.End();

                float[] pointSizeMinMax = new float[] { 0.5f, 2.0f };
                // GL.GetFloat overwrites both entries with the driver's point size range, which
                // then bounds the sprite sizes.
                GL.GetFloat(GetPName.AliasedPointSizeRange, pointSizeMinMax);

                GL.Enable(EnableCap.PointSprite);
                GL.PointParameter(PointParameterName.PointSizeMax, pointSizeMinMax[1]);
                GL.PointParameter(PointParameterName.PointSizeMin, pointSizeMinMax[0]);
                // With coefficients (0, 0, 1) the point size is divided by the eye distance, so
                // far flakes shrink.
                float[] pointDistanceAttenuation = new float[] { 0.0f, 0.0f, 1.0f };
                GL.PointParameter(PointParameterName.PointDistanceAttenuation, pointDistanceAttenuation);
                GL.Color4(1f, 1f, 1f, 1f);
                GL.Begin(BeginMode.Points);

                foreach (Particle particle in this.Particles)
                {
                    GL.Vertex3(particle.Position);
                }

                GL.End();
                // Resets point sprite, blend, texture and depth-write state before the terrain is
                // drawn.
                GL.Disable(EnableCap.PointSprite);
                GL.Disable(EnableCap.Blend);
                GL.Disable(EnableCap.Texture2D);
                GL.DepthMask(true);
            }

            // Terrain
            heightMap.Draw();
            this.snowMap.Draw();

            // Lights
            GL.Disable(EnableCap.Light0);
            GL.Disable(EnableCap.Lighting);
        }

        [STAThread]
        public static void Main(string[] args)
        {
            // With an argument, opens a ModelViewer form for args[0] through Windows Forms instead
            // of starting the game.
            if (args.Length > 0)
            {
                Application.Run(new ModelViewer(args[0]));
                return;
            }
            using (GameWindow game = new GameThread())
            {
                game.Title = "Winter Wonderland";
                game.Run();
            }
        }
    }
}
