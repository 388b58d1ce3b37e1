using System;
using System.Collections.Generic;
using System.Linq;

using OpenTK.Graphics.OpenGL;

namespace Smithy
{
    /* This class maintains and draws the terrain of the world from a heightmap in the form of a two-dimensional grid based on the
     * simulation's coordinate system.
     */

    public class HeightMap : Geometry
    {
        private double[][] heightmap;//keeps track of height at x,y position (each point's height level)

        private double[] center;//cartesian coordinates at which the heightmap is centered (their relation to the terrain)
        private double scale;//scale of spacing between each heightmap unit to cartesian distance

        private uint width;//number of height map units on one side
        private uint length;//number of height map units on the other (the two sides would be of equal length in a square map)

        private float[][][] colors;

        private bool overlay;//draw height map as an overlay over a previous layer (above it in the z-axis)

        List<Polygon> polygons;

        private Box boundingBox;

        private HeightMap underlay;	

        public double[][] getHeightMap(){
			return heightmap;
		}

        /// <summary>
        /// hm must be non-empty and rectangular, since the length of hm[0] is taken as the size of
        /// every row.
        /// </summary>
        public void setHeightMap(double[][] hm){
			heightmap = hm;
			width = (uint)hm.Length;
			length = (uint)hm[0].Length;
			// A fresh HeightMap of the new size is built only for its colors; its random heights
			// are discarded. The colors are white when underlay is set and random green otherwise.
			colors = new HeightMap(width, length, underlay).colors;//colors of a map of the new size
			Point low = this.getAsPoint(0, 0);
			Point high = this.getAsPoint(width - 1, length - 1);
			// The box's z range always includes 0, even when every height is above or below it.
			low.setZ(Math.Min(0, hm.SelectMany(row => row).Min()));
			high.setZ(Math.Max(0, hm.SelectMany(row => row).Max()));
			this.boundingBox = new Box(low, high);
		}

        public void setCenter(double[] c){
			this.center = c;
		}

        public double[] getCenter(){
			return this.center;
		}

        //uses a random number generator to add undulations to the terrain
        public HeightMap(uint width, uint length, HeightMap underlay = null){
			this.width = width;
			this.length = length;
			this.underlay = underlay;

			overlay = !(underlay == null);

			heightmap = new double[width][];
			center = new double[3];
			// One grid step is 0.1 world units.
			scale = .1;

			Random gen = new Random();
			double nudgeMax = 2;

			// Both extremes start at 0, so the bounding box always spans level 0.
			double lowestLevel = 0;
			double highestLevel = 0;

			colors = new float[width][][];

            for (uint x = 0; x < width; x++)
            {
                this.heightmap[x] = new double[length];
                colors[x] = new float[length][];
                
                for (uint y = 0; y < length; y++)
                {
                    // The first row and column have only one filled neighbour, so they extend that
                    // neighbour instead of averaging two.
                    if (x == 0)
                    {
                        if (y == 0)
                        {
                            heightmap[x][y] = nudgeMax * gen.NextDouble();
                        }
                        else
                        {
                            heightmap[x][y] = heightmap[x][y - 1] + nudgeMax * (.5 - gen.NextDouble());
                        }
                    }
                    else if (y == 0)
                    {
                        heightmap[x][y] = heightmap[x - 1][y] + nudgeMax * (.5 - gen.NextDouble());
                    }
                    else
                    {
                        heightmap[x][y] = ((heightmap[x][y - 1] + heightmap[x - 1][y]) / 2) + nudgeMax * (.5 - gen.NextDouble());
                    }
                    if (heightmap[x][y] < lowestLevel) lowestLevel = heightmap[x][y];
                    if (heightmap[x][y] > highestLevel) highestLevel = heightmap[x][y];

                    colors[x][y] = new float[4];
                    if (overlay)
                    {//need a color map for the overlay terrain type
                        colors[x][y][0] = 1f;//white, until otherwise defined
                        colors[x][y][1] = 1f;
                        colors[x][y][2] = 1f;
                        colors[x][y][3] = 1f;
                    }
                    else
                    {//random color for the base terrain
                        // Base color: red 0.6 to 0.7, green 1, blue 0.4 to 0.5, fully opaque.
                        colors[x][y][0] = 0.6f + ((float)(0.1 * gen.NextDouble()));
                        colors[x][y][1] = 1f;
                        colors[x][y][2] = 0.4f + ((float)(0.1 * gen.NextDouble()));
                        colors[x][y][3] = 1f;
                    }
                }

            }

            polygons = new List<Polygon>();
            for (uint x = 1; x < width; x++)
            {
                for (uint y = 1; y < width; y++)
                {
                }
            }
            // Heights stay as generated here: the raw extremes, not scaled by scale.
            Point low = this.getAsPoint(0, 0);
            Point high = this.getAsPoint(width - 1, length - 1);
            low.setZ(lowestLevel);
            high.setZ(highestLevel);
            this.boundingBox = new Box(low, high);
        }

        /* Allows a ray to intersect from the heightmap's perspective if it intersects with the staggered contours of the heightmap
         * within the boundaries of its corners, returning the Point at the intersection location adjacent to the heightmap contour.
         */
        public override Geometry findIntersectionWith(Geometry other)
        {
			if (other is Ray) {
				Ray r = (Ray)other;
				// The box test rejects most rays before the grid lookup. Only the x and y of the
				// box hit are used to pick a cell.
				Geometry g = this.boundingBox.findIntersectionWith (r);
				if (g is Point) {
					Point p = (Point)g;
					double x = p.getX ();
					double y = p.getY ();
					
					//get heightmap coordinates
					uint hx = this.toHeightMapX(x);
					uint hy = this.toHeightMapY(y);
					
					//check for out of bounds
					if(hx >= heightmap.Length || hy >= heightmap[0].Length){
						return new Null();
					}
					
					//get that value as a world point
					return this.getAsPoint(hx, hy);

				}
			}
			return new Null();
        }

		public uint toHeightMapX(double worldX){
			// Maps center to the middle index and truncates toward zero. For example, with 100
			// rows, center 0 and scale 0.1, worldX 1.0 gives 1.0 / 0.1 + 50 = 60.
			return (uint)((worldX - center [0]) / scale + (heightmap.Length / 2));
		}

		public uint toHeightMapY(double worldY){
			return (uint)((worldY - center [1]) / scale + (heightmap [0].Length / 2));
		}

		public uint getWidth(){
			return width;
		}
		public uint getLength(){
			return length;
		}

        public double getHeightAt(uint x, uint y){
			return heightmap [x][y];
		}

        public void setHeightAt(uint x, uint y, double height){
            heightmap[x][y] = height;
		}

        public Point getAsPoint(uint x, uint y){
			// uint minus int is computed as long, so cells below the middle give negative offsets.
			// For example, with 100 rows, x = 40 gives -10 * 0.1 = -1.0 from center.
			double worldX = center [0] + scale * (x - heightmap.Length / 2);
			double worldY = center [1] + scale * (y - heightmap [0].Length / 2);
			// Height is scaled by the same factor as x and y, then offset by center z.
			double worldZ = center [2] + scale * (heightmap[x][y]);

			return new Point (worldX, worldY, worldZ);
		}

		public float[] getColor(uint x, uint y){
			return colors [x][y];
		}

        //Draws this heightmap using either underlay or color values as specified by an overlay value.
        //Can also be set to display an overlay over a previous object.
        public void Draw()
        {
            // Blending is on only for overlays and is switched off at the end so that later
            // drawing is not blended.
            if (overlay)
            {
                GL.Enable(EnableCap.Blend);
            }

            double maxZ = 0;
            for (uint level = 0; level < this.getWidth(); level++)
            {
                for (uint level2 = 0; level2 < this.getLength(); level2++)
                {

                    if (this.getAsPoint(level, level2).getZ() > maxZ)
                    {
                        maxZ = this.getAsPoint(level, level2).getZ();
                    }
                }
            }

            // Starts at 1 because each cell is drawn as a quad with its x-1 and y-1 neighbours.
            for (uint x = 1; x < this.getWidth(); x++)
            {
                for (uint y = 1; y < this.getLength(); y++)
                {

                    float[] color = new float[] { 0f, 0f, 0f, 1f };
                    // color2 refers to the stored array, so the overlay branch writes its blended
                    // color back into colors.
                    float[] color2 = colors[x - 1][y - 1];
                    float[] rgb = new float[] { .4f, .6f, .3f, 1f };
                    float shiny = 20f;

                    if (overlay)
                    {
                        float[] gridUnderlayColor = underlay.getColor(x, y);
                        color[0] = 1f;
                        color[1] = 1f;
                        color[2] = 1f;
                        rgb[0] = .4f;
                        rgb[1] = .4f;
                        rgb[2] = .5f;
                        // Alpha is 200 * scale per unit of height above the underlay, which is 20
                        // with scale 0.1, capped at 1. A rise of 0.025 gives 0.5, so the color is
                        // half white and half underlay.
                        color2[3] = (float)Math.Min(1, 200 * scale * Math.Max(this.getHeightAt(x, y) - underlay.getHeightAt(x, y), 0));
                        color2[0] = (color2[3] * 1f) + ((1f - color2[3]) * gridUnderlayColor[0]);
                        color2[1] = (color2[3] * 1f) + ((1f - color2[3]) * gridUnderlayColor[1]);
                        color2[2] = (color2[3] * 1f) + ((1f - color2[3]) * gridUnderlayColor[2]);
                        shiny = 2f;
                    }

                    GL.Material(MaterialFace.Front, MaterialParameter.Ambient, rgb);
                    GL.Material(MaterialFace.Front, MaterialParameter.Diffuse, color2);
                    GL.Material(MaterialFace.Front, MaterialParameter.Specular, color);
                    GL.Material(MaterialFace.Front, MaterialParameter.Shininess, shiny);

                    GL.Begin(BeginMode.Triangles);

                    Point pt1 = this.getAsPoint(x, y);
                    Point pt2 = this.getAsPoint(x - 1, y);
                    Point pt3 = this.getAsPoint(x - 1, y - 1);
                    Point pt4 = this.getAsPoint(x, y - 1);

                    //each triangle is lit by its own slope
                    Vector normal1 = new Vector(pt2, pt1).crossProduct(new Vector(pt4, pt1));
                    Vector normal2 = new Vector(pt4, pt3).crossProduct(new Vector(pt2, pt3));
                    normal1.normalize();
                    normal2.normalize();

                    // The quad is split along the pt2–pt4 diagonal into (pt1, pt2, pt4) and (pt3,
                    // pt4, pt2), each with its own normal.
                    GL.Normal3(normal1.asVector3());
                    GL.Vertex3(pt1.getX(), pt1.getY(), pt1.getZ());
                    GL.Vertex3(pt2.getX(), pt2.getY(), pt2.getZ());
                    GL.Vertex3(pt4.getX(), pt4.getY(), pt4.getZ());
                    GL.Normal3(normal2.asVector3());
                    GL.Vertex3(pt3.getX(), pt3.getY(), pt3.getZ());
                    GL.Vertex3(pt4.getX(), pt4.getY(), pt4.getZ());
                    GL.Vertex3(pt2.getX(), pt2.getY(), pt2.getZ());

                    GL.End();
                }
            }

            if (overlay)
            {
                GL.Disable(EnableCap.Blend);
            }
        }
    }
}
