/*
 * Turns a line-based scene description into a renderable World. Defaults are set first (400x400
 * image, camera at the origin looking toward +z with +y up, field of view 45, white light along
 * (-1,-1,-1), dim ambient, black background), then each line's leading keyword either overrides
 * one setting or adds a sphere or triangle with its material. Camera values are only collected in
 * the loop, and the Camera is built after the file is closed. Recognized values and unknown lines
 * are echoed to the debug text box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Smithy {
    public class SceneParser
    {
        /// <summary>
        /// Reads the first three space-separated tokens as x, y and z with invariant culture, so
        /// decimals use a dot whatever the machine's locale; later tokens are ignored, which lets
        /// callers pass the rest of a line. Runs of spaces produce empty tokens that fail to parse.
        /// </summary>
        public Vector parseVector(string stringContainingVector) {
            string[] split = stringContainingVector.Split(' ');
            double xd = Double.Parse(split[0], CultureInfo.InvariantCulture);
            double yd = Double.Parse(split[1], CultureInfo.InvariantCulture);
            double zd = Double.Parse(split[2], CultureInfo.InvariantCulture);
            return new Vector(xd,yd,zd);
        }

        /// <summary>
        /// Components are expected in 0..1 and scaled to bytes by truncation, so "1 0.5 0" becomes
        /// (255,127,0); a value such as 1.1 gives 280, which Color.FromArgb rejects with an
        /// ArgumentException.
        /// </summary>
        public MyColor parseColor(string stringContainingColor) {
            string[] split = stringContainingColor.Split(' ');
            double xd = Double.Parse(split[0], CultureInfo.InvariantCulture);
            double yd = Double.Parse(split[1], CultureInfo.InvariantCulture);
            double zd = Double.Parse(split[2], CultureInfo.InvariantCulture);
            return new MyColor((int)(xd * 255), (int)(yd * 255), (int)(zd * 255));

        }

        /// <summary>
        /// parses the file at filepath and returns a renderable world
        /// </summary>
        /// <param name="debug">a text box to reflect debug messages</param>
        public World parse(string filename,TextBox debug) {
            World newWorld = new World(0);
            System.IO.StreamReader file = System.IO.File.OpenText(filename);
            
            int imageWidth = 400;
            int imageHeight = 400;
            Point camLookAt = new Point(0,0,1); //default scene xyz coordinates
            Point camLookFrom = new Point();
            Vector camLookUp = new Vector(0,1,0);
            double fieldOfView = 45;
            Vector directionToLight = new Vector(-1,-1,-1);
            directionToLight.normalize();
            MyColor lightColor = new MyColor(255,255,255);
            MyColor ambientColor = new MyColor(25,25,25);
            MyColor bgcolor = new MyColor(0,0,0);
            newWorld.setLight(new Light(directionToLight, lightColor.getColor())); //the defaults where the file names none
            newWorld.setAmbientColor(ambientColor);
            newWorld.setBackgroundColor(bgcolor);
            // Null is the placeholder before any shape line; each Sphere or Triangle line replaces
            // it, and the material keywords below apply to whatever shape is in newMatter.
            Geometry newMatter = new Null();
            debug.AppendText("\r\nParsing file " + filename);
            string line;
            
            // Keywords are matched with StartsWith, so one must begin in the first column; blank
            // lines and lines with leading spaces fall into the unrecognized branch.
            while ((line = file.ReadLine()) != null)
            {
                int lastIndexOf;
                if (line.StartsWith("CameraLookAt"))
                {
                    camLookAt = parseVector(line.Substring("CameraLookAt ".Length)).asPoint();
                    debug.AppendText("\r\nCameraLookAt " + camLookAt.ToString());
                }
                else if (line.StartsWith("CameraLookFrom"))
                {
                    //assuming for now there is only notice of cameraLookFrom for each scene.
                    camLookFrom = parseVector(line.Substring("CameraLookFrom ".Length)).asPoint();
                    debug.AppendText("\r\nCameraLookFrom " + camLookFrom.ToString());
                }
                else if (line.StartsWith("CameraLookUp"))
                {
                    //hopefully this is only recieved once for each scene
                    camLookUp = parseVector(line.Substring("CameraLookUp ".Length));
                    debug.AppendText("\r\nCameraLookUp " + camLookUp.ToString());
                }
                else if (line.StartsWith("FieldOfView"))
                {
                    // Anything other than whitespace after the number makes Double.Parse throw.
                    fieldOfView = Double.Parse(line.Substring("FieldOfView ".Length), CultureInfo.InvariantCulture);
                    debug.AppendText("\r\nFieldOfView " + fieldOfView);
                }
                else if (line.StartsWith("DirectionToLight "))
                {
                    directionToLight = parseVector(line.Substring("DirectionToLight ".Length));
                    debug.AppendText("\r\nDirectionToLight " + directionToLight.ToString());

                    lastIndexOf = line.LastIndexOf("LightColor");

                    line = line.Substring(lastIndexOf + "LightColor ".Length);
                    lightColor = parseColor(line);
                    debug.AppendText("\r\nLightColor " + lightColor.ToString());
                    newWorld.setLight(new Light(directionToLight, lightColor.getColor()));
                }
                else if (line.StartsWith("AmbientLight "))
                {
                    // AmbientLight and BackgroundColor replace the World's value at once, so a
                    // later line of the same kind wins.
                    ambientColor = parseColor(line.Substring("AmbientLight ".Length));
                    newWorld.setAmbientColor(ambientColor);
                    debug.AppendText("\r\nAmbientLight " + ambientColor.ToString());
                }
                else if (line.StartsWith("BackgroundColor "))
                {
                    bgcolor = parseColor(line.Substring("BackgroundColor ".Length));
                    newWorld.setBackgroundColor(bgcolor);
                    debug.AppendText("\r\nBackgroundColor " + bgcolor.ToString());
                }
                else if (line.StartsWith("Sphere"))
                {
                    // Values are found by keyword, e.g. "Sphere Center 0 0 0 Radius 1 Diffuse 1 0
                    // 0"; the last occurrence of each keyword is used, and the radius is the first
                    // token after Radius.
                    lastIndexOf = line.LastIndexOf("Center");
                    if (lastIndexOf >= 0)
                    {
                        Point centerPoint = parseVector(line.Substring(lastIndexOf + "Center ".Length)).asPoint();
                        lastIndexOf = line.LastIndexOf("Radius");
                        string[] radiusSplit = line.Substring(lastIndexOf + "Radius ".Length).Split();
                        double radius = Double.Parse(radiusSplit[0], CultureInfo.InvariantCulture);
                        debug.AppendText("\r\nSphere Center " + centerPoint.ToString() + " Radius " + radius);
                        newMatter = new Sphere(centerPoint, radius);
                    }
                }
                else if (line.StartsWith("Triangle"))
                {
                    List<Point> t = new List<Point>();
                    string toParse = line.Substring("Triangle ".Length);
                    toParse = toParse.Trim();
                    debug.AppendText("\r\nTriangle ");
                    
                    // A triangle is nine numbers, three per vertex. Each pass reads one vertex
                    // from the front of toParse, then splits off its three tokens and keeps the
                    // rest: for "1 2 3 4 5 6 7 8 9 Diffuse 1 1 1" the first pass leaves "4 5 6 7 8
                    // 9 Diffuse 1 1 1" and the third leaves "Diffuse 1 1 1".
                    for (int i = 0; i < 3; i++)
                    {
                        t.Add(parseVector(toParse).asPoint());
                        debug.AppendText(t[t.Count-1].ToString() + " ");
                        char[] splitters = { ' ' };
                        string[] vectorSplit = toParse.Split(splitters,4); //isolates the x y z coordinates
                        toParse = vectorSplit.Length > 3 ? vectorSplit[3] : ""; //nothing may follow the last vertex
                        toParse = toParse.Trim();
                    }
                    // Polygon sets its own default material, which the keywords below may then
                    // override.
                    newMatter = new Polygon(t);
                }
                else {debug.AppendText("\r\nUnrecognized token: " + line);}

                // Runs after the shape is built so its material can be set; every material keyword
                // is optional, and each Sphere or Triangle line adds newMatter to the World here.
                if (line.StartsWith("Triangle") || line.StartsWith("Sphere"))
                {
                    lastIndexOf = line.LastIndexOf("Diffuse");
                    // LastIndexOf returns -1 when the keyword is absent, so the property is set
                    // only when the keyword appears after the start of the line.
                    if (lastIndexOf > 0)
                    {
                        newMatter.setDiffuseColor(parseColor(line.Substring(lastIndexOf + "Diffuse ".Length)));
                        debug.AppendText(" Diffuse " + newMatter.getDiffuseColor().ToString());
                    }

                    lastIndexOf = line.LastIndexOf("SpecularHighlight");
                    if (lastIndexOf > 0)
                    {
                        newMatter.setSpecularColor(parseColor(line.Substring(lastIndexOf + "SpecularHighlight ".Length)));
                        debug.AppendText(" Specular " + newMatter.getSpecularColor().ToString());
                    }

                    lastIndexOf = line.LastIndexOf("PhongConstant");
                    if (lastIndexOf > 0)
                    {
                        // PhongConstant and IndexOfRefraction are single numbers, so only the
                        // first token after the keyword is parsed.
                        newMatter.setPhongConstant(Double.Parse(line.Substring(lastIndexOf + "PhongConstant ".Length).Split()[0], CultureInfo.InvariantCulture));
                        debug.AppendText(" PhongConstant " + newMatter.getPhongConstant());
                    }

                    lastIndexOf = line.LastIndexOf("Reflective");
                    if (lastIndexOf > 0)
                    {
                        newMatter.setReflectiveColor(parseColor(line.Substring(lastIndexOf + "Reflective ".Length)));
                        debug.AppendText(" Reflective " + newMatter.getReflectiveColor().ToString());
                    }

                    lastIndexOf = line.LastIndexOf("Transparent");
                    if (lastIndexOf > 0)
                    {
                        newMatter.setTransparentColor(parseColor(line.Substring(lastIndexOf + "Transparent ".Length)));
                        debug.AppendText(" Transparent " + newMatter.getTransparentColor().ToString());
                    }

                    lastIndexOf = line.LastIndexOf("IndexOfRefraction");
                    if (lastIndexOf > 0)
                    {
                        newMatter.setIndexOfRefraction(Double.Parse(line.Substring(lastIndexOf + "IndexOfRefraction ".Length).Split()[0], CultureInfo.InvariantCulture));
                        debug.AppendText(" IndexOfRefraction " + newMatter.getIndexOfRefraction());
                    }

                    newWorld.addMatter(newMatter);
                }
            }
            file.Close();
            // Built only here, so camera lines anywhere in the file take effect, and a repeated
            // camera keyword keeps its last value.
            Camera cam = new Camera(imageWidth, imageHeight, camLookAt, camLookFrom, camLookUp, fieldOfView);
            newWorld.setCamera(cam);
            debug.AppendText("\r\nAdded " + newWorld.getMatterCount() + " geometries.");
            return newWorld;
        }
    }
}
