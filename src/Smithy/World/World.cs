/*
 * Holds a ray-traced scene (a list of geometry, one light, a camera, and ambient and background
 * colors) and renders it to a bitmap. rayTrace casts one ray per pixel from the camera through a
 * view plane and passes it to traceRayTree. traceRayTree finds the nearest hit, adds ambient,
 * diffuse and Phong specular light unless isInShadow blocks the light, then recurses for mirror
 * reflection and refraction until the level count runs out. The camera and light must be set, by
 * the test constructor, the setters or loadSceneFromFile, before rendering or setDimensions is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using static System.Math;

namespace Smithy
{
    public class World
    {
        /// <summary>
        /// Every ray is tested against each entry; list indices identify the hit object so the
        /// shadow test can skip it.
        /// </summary>
        private List<Geometry> matter;
        /// <summary>
        /// getDirectionToLight takes no point, so the light comes from the same direction at every
        /// surface point.
        /// </summary>
        private Light light;
        private Camera camera;
        private MyColor ambientColor;
        private MyColor backgroundColor;
        private Random random = new Random();


        /// <summary>
        /// Any value other than 1 leaves the camera and light null, so they must be supplied before
        /// rendering.
        /// </summary>
        public World(int test = 0)
        {
            this.matter = new List<Geometry>();
            

            if (test == 1)
            {
                this.camera = new Camera(400, 400, new Point(0.0, 0.0, 1.0), new Point(), new Vector(0.0, 1.0, 0.0), Math.PI / 2);
                this.light = new Light(new Vector(-1.0, 2, -2.0), Color.FromArgb(255, 255, 200));
                this.ambientColor = new MyColor(Color.FromArgb(250, 50, 50));
                this.backgroundColor = new MyColor(Color.Black);

                matter.Add( new Sphere(new Point(3, 2, 4), 1));
                matter[0].setDiffuseColor(new MyColor(Color.FromArgb(50, 50, 150)));
                matter[0].setSpecularColor(new MyColor(Color.FromArgb(150, 250, 100)));
                matter[0].setPhongConstant(10);

                matter.Add( new Sphere(new Point(-1, 2, 2), 0.5));
                matter[1].setDiffuseColor(new MyColor(Color.FromArgb(0, 255, 0)));
                matter[1].setSpecularColor(new MyColor(Color.FromArgb(255, 255, 255)));
                matter[1].setPhongConstant(.5);

                Polygon triangle = new Polygon();
                triangle.add(new Point( 1.0, -2.0, 4.0));
                triangle.add(new Point(-1.0, 2.0, 4.0));
                triangle.add(new Point( -1.0, -2.0, 4.0));
                triangle.setDiffuseColor(new MyColor(Color.FromArgb(255, 255, 0)));
                triangle.setSpecularColor(new MyColor(Color.FromArgb(255, 255, 255)));
                triangle.setPhongConstant(2);

                matter.Add(triangle);
            }

        }
        public int getMatterCount()
        {
            return this.matter.Count;
        }
        public Light getLight()
        {
            return this.light;
        }
        public Camera getCamera()
        {
            return this.camera;
        }
        public void setCamera(Camera c)
        {
            this.camera = c;
        }
        public void addMatter(Geometry g)
        {
            this.matter.Add(g);
        }
        public void setLight(Light l)
        {
            this.light = l;
        }
        public void setAmbientColor(MyColor c)
        {
            this.ambientColor = c;
        }
        public void setBackgroundColor(MyColor c)
        {
            this.backgroundColor = c;
        }
        /// <summary>
        /// Casts a ray from p toward the light and reports a shadow if any other object returns a
        /// hit. No distance limit is applied, so a hit anywhere along the ray counts.
        /// </summary>
        public bool isInShadow(Point p, int currentMatterIndex)
        {
            Ray shadowRay = new Ray(p, light.getDirectionToLight());
            for (int i = 0; i < this.matter.Count; i++)
            {
                // The object the point lies on is skipped so its own surface does not shadow it.
                if (i != currentMatterIndex)
                {
                    Geometry g = matter[i].findIntersectionWith(shadowRay);
                    // findIntersectionWith signals a hit by returning a Ray and signals a miss
                    // with any other Geometry.
                    if (g is Ray) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// levels is the recursion depth given to traceRayTree; 1 gives direct lighting only, with
        /// no reflected or refracted rays.
        /// </summary>
        public Bitmap rayTrace(int levels)
        {
            int width = camera.getWidth();
            int height = camera.getHeight();
            Bitmap finalImage = new Bitmap(width, height);

            Point lookat = camera.getLookAt();
            Point lookFrom = camera.getLookFrom();
            Vector lookUp = camera.getLookUp();

            Vector d = new Vector(lookat, lookFrom);
            // Two cross products build an orthogonal basis: u is perpendicular to the view
            // direction and the up vector, and v is perpendicular to u and d, so v is a corrected
            // up even when lookUp is tilted.
            Vector u = d.crossProduct(lookUp);
            Vector v = u.crossProduct(d);
            u.normalize();
            v.normalize();

            double distanceToLookAt = lookFrom.distanceTo(lookat);

            // The field of view is converted from degrees here. For 45 degrees and a look-at
            // distance of 1, tan gives a half-width of 1.
            double basicR = Tan(camera.getFieldOfView() * Math.PI / 180) * distanceToLookAt;



            double basicL = -basicR;
            // The top and bottom extents are scaled by the aspect ratio so pixels stay square.
            // With 400x200 and basicR 1, the plane spans u from -1 to 1 and v from -0.5 to 0.5.
            double basicT = basicR * height / width;
            double basicB = basicL * height / width;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    // Maps a column to the plane. With width 400 and extents of -1 to 1, i 200
                    // gives 200*2/400 - 1 = 0, the center. neww of 0 keeps the pixel on the plane
                    // through the look-at point.
                    double newu = (i - 0) * (basicR - basicL) / (width - 0) + basicL;
                    double newv = (j - 0) * (basicT - basicB) / (height - 0) + basicB;
                    double neww = 0;

                    Vector pixelPosition = new Vector(lookat);
                    pixelPosition = pixelPosition.add(u.multiply(newu));
                    pixelPosition = pixelPosition.add(v.multiply(newv));
                    pixelPosition = pixelPosition.add(d.multiply(neww));

                    Vector pixelDirection = new Vector(pixelPosition.asPoint(), lookFrom);
                    Ray lightRay = new Ray(lookFrom, pixelDirection);

                    MyColor colorValue = traceRayTree(levels, lightRay);
                    // Row j counts upward from the bottom of the view plane, so it is flipped into
                    // bitmap rows that count downward.
                    finalImage.SetPixel(i, height - j - 1, colorValue.getColor());
                }


            }
            return finalImage;
        }


        public MyColor traceRayTree(int levels, Ray lightRay)
        {

            // Ends the recursion: a ray that has no levels left contributes black.
            if (levels <= 0)
            {
                return new MyColor(Color.Black);
            }



            Geometry intersectPoint = new Null();
            double currentDistance = double.MaxValue;
            int currentMatterIndex = 0;

            //Find intersection

            for (int i = 0; i < this.matter.Count; i++)
            {
                Geometry g = this.matter[i].findIntersectionWith(lightRay);
                //keep the intersection closest to the ray origin
                if (g is Ray)
                {
                    // Distance is measured from the ray origin to the hit point, which is the
                    // returned Ray's origin, so the nearest object wins.
                    double tempDistance = lightRay.getOrigin().distanceTo(((Ray)g).getOrigin());
                    if (tempDistance < currentDistance)
                    {
                        currentDistance = tempDistance;
                        intersectPoint = g;
                        currentMatterIndex = i;
                    }
                }
            }
            // A ray that hits nothing takes the background color, including reflected and
            // refracted rays.
            if (!(intersectPoint is Ray)) return backgroundColor;

            //isInShadow() checks whether another object lies between the point and the light source

            Ray theRay = (Ray)intersectPoint;
            MyColor OutputColor = this.matter[currentMatterIndex].getDiffuseColor().multiply(this.ambientColor);

            Vector n0 = new Vector(lightRay.getOrigin(), theRay.getOrigin());
            n0.normalize();
            // The hit Ray's direction is used as the surface normal in all lighting below.
            Vector normaln = theRay.getDirection();
            Vector lVector = light.getDirectionToLight();
            // R = 2N(N·L) - L mirrors the light direction about the normal for the Phong specular
            // term.
            Vector reflectionVector = normaln.multiply(2).multiply(normaln.dotProduct(lVector)).subtract(lVector);

            MyColor diffuseColor = new MyColor(Color.Black);
            MyColor specularColor = new MyColor(Color.Black);

            // Starts at 1, but in shadow the specular color stays black, so the product adds
            // nothing.
            double specularIntensityProduct = 1;

            //check for shadows
            if (!isInShadow(theRay.getOrigin(), currentMatterIndex))
            {

                //diffuse color O = Kd * Od * S(N dot L)
                Vector vectorTotal = 
                    normaln.add(
                            new Vector( 0.25 - 0.5 * random.NextDouble(), 0.25 - 0.5 * random.NextDouble(),  0.25 - 0.5 * random.NextDouble())
                        );
                vectorTotal.normalize();

                double ODotL = normaln.dotProduct(light.getDirectionToLight());
                // Lambert term: light facing away from the normal gives a negative dot product,
                // which is clamped to 0 so it cannot subtract color.
                diffuseColor = light.getLightColor().multiply(Math.Max(0, ODotL));//color->scalar multiplication





                //Specular color O = Ks * Ol * S (R dot J)^f
                double RDotJ = n0.dotProduct(reflectionVector);

               
                specularColor = light.getLightColor().multiply(this.matter[currentMatterIndex].getSpecularColor());

                double dotProductDifference = reflectionVector.dotProduct(normaln) - lVector.dotProduct(normaln);
                // The following checks only show dialogs when R does not mirror L about N; they do
                // not change the result.
                if (dotProductDifference > .00001)
                {
                    MessageBox.Show("Assertion error! Reflection vector has different dot product with normal than light vector does with normal: " + reflectionVector.dotProduct(normaln) + ", " + lVector.dotProduct(normaln));
                }
                double normalOffPlane = lVector.crossProduct(reflectionVector).dotProduct(normaln);

                if (normalOffPlane > 0.0001)
                {
                    MessageBox.Show("Assertion error! Reflection vector, light vector, and normal vector are not in the same plane! " + normalOffPlane);
                }

                double eyeOffPlane = lVector.crossProduct(reflectionVector).dotProduct(n0);

                if (eyeOffPlane > 1) //allow some error out of caution.
                {
                    MessageBox.Show("This is abnormal! Reflection vector, light vector, and eye vector are not in the same plane! " + eyeOffPlane);
                }

                // The Phong exponent sharpens the highlight. An alignment of 0.5 with exponent 2
                // gives 0.25, and negative alignment is clamped to 0.
                specularIntensityProduct = Math.Pow(Math.Max(0, RDotJ), this.matter[currentMatterIndex].getPhongConstant());
            }
            


            //ideal reflection (reflection with respect to the direction of incident light)
    
           

            Vector mirrorDirection = normaln.multiply(2).multiply(normaln.dotProduct(new Vector().subtract(lightRay.getDirection()))).subtract(new Vector().subtract(lightRay.getDirection()));
            MyColor reflectiveColor = new MyColor(Color.Black);

            // Reflection rays are traced only for materials with a nonzero reflective color, which
            // limits branching.
            if (this.matter[currentMatterIndex].getReflectiveColor().magnitude() > 0)
            {
                double mirrorEpsilon = .00001;
                mirrorDirection.normalize();
                // The new origin is moved 0.00001 along the new direction so the ray does not hit
                // the surface it starts on at distance zero.
                Point newPoint = new Vector(theRay.getOrigin()).add(mirrorDirection.multiply(mirrorEpsilon)).asPoint();
                Ray mirrorRay = new Ray(newPoint, mirrorDirection);
                reflectiveColor = this.matter[currentMatterIndex].getReflectiveColor().multiply(traceRayTree(levels - 1, mirrorRay));
            }

            //transmissive color
            //assume refraction from air to material
            MyColor transmissiveColor = new MyColor(Color.Black);
            if (this.matter[currentMatterIndex].getTransparentColor().magnitude() > 0)
            {
                // The angle of incidence comes from the normal and the reversed ray direction. The
                // outside medium's index is taken as 1.0.
                double thetaI = Math.Acos(normaln.dotProduct(new Vector().subtract(lightRay.getDirection()))); //in radians



                // X is perpendicular to the plane of incidence; Z = N × X lies in that plane and
                // gives the sideways part of the refracted direction.
                Vector vectorX = normaln.crossProduct(new Vector().subtract(lightRay.getDirection()));
                vectorX.normalize();

                Vector vectorZ = normaln.crossProduct(vectorX);
                vectorZ.normalize();

                // Snell's law: sin θR = sin θI / n. For θI of 30 degrees and n of 1.5, sin θR =
                // 0.5/1.5 ≈ 0.333, so θR ≈ 19.5 degrees.
                double thetaR = Math.Asin((Math.Sin(thetaI) * 1.0) / this.matter[currentMatterIndex].getIndexOfRefraction());

                // T = -N cos θR + Z sin θR points into the surface, bent toward the normal.
                Vector vectorT = new Vector().subtract(normaln).multiply(Math.Cos(thetaR)).add(vectorZ.multiply(Math.Sin(thetaR)));
                vectorT.normalize();
                double transmittedEpsilon = .00001;
                Point newPoint = new Vector(theRay.getOrigin()).add(vectorT.multiply(transmittedEpsilon)).asPoint();
                Ray transmittedRay = new Ray(newPoint, vectorT);


                // Like reflection, the traced color is filtered by the material color and costs
                // one level of depth.
                transmissiveColor = this.matter[currentMatterIndex].getTransparentColor().multiply(traceRayTree(levels - 1, transmittedRay));
            }

            //reflective component + transmissive component + ambient component + specular component
            //final output color sums up all color components
            OutputColor = transmissiveColor.add(
                                        reflectiveColor.add(
                                            this.matter[currentMatterIndex].getDiffuseColor().multiply(this.ambientColor.add(diffuseColor)).add(specularColor.multiply(specularIntensityProduct)
                                            )));

            // Light from the source and ambient light are both tinted by the material's diffuse
            // color, and the specular highlight is added scaled by its intensity. Color components
            // are summed without clamping in this method.
            return OutputColor;

        }

        /// <summary>
        /// The camera must already be set; this changes the pixel count that rayTrace reads.
        /// </summary>
        public void setDimensions(int width, int height)
        {
            camera.setWidth(width);
            camera.setHeight(height);

        }

        public void loadSceneFromFile(string filename)
        {
            // The parser builds a separate World, and its private fields are copied in one by one.
            // The geometry list is taken by reference, not copied.
            World scene = new SceneParser().parse(filename, new TextBox());
            this.camera = scene.camera;
            this.light = scene.light;
            this.ambientColor = scene.ambientColor;
            this.backgroundColor = scene.backgroundColor;
            this.matter = scene.matter;
        }
    }
}
