/*
 * Holds a viewpoint for rendering: image width and height, the eye point lookFrom, a target point
 * lookAt, an up vector, a field of view, and heading and pitch angles that follow the
 * lookFrom-to-lookAt direction. Turning goes through setOrientation, which rebuilds lookAt one
 * unit from the eye out of the two angles. Moving goes through moveToPosition, which shifts lookAt
 * by the same offset as the eye and then derives the angles again from the new direction. The
 * plain setters change one field each and leave heading and pitch untouched.
 */
using System;

namespace Smithy
{
	public class Camera : Geometry
	{
		private int width;
		private int height;

		//vectors
		 
		private Point lookAt;
		private Point lookFrom;
		private Vector lookUp;
		private double fieldOfView;

		private double heading; //theta (spherical coordinates)
		private double pitch;	//phi	  (spherical coordinates)
		 
		public Camera(int width, int height, Point lookAt, Point lookFrom, Vector lookUp, double fieldOfView){
			this.width = width;
			this.height = height;
			this.lookAt = lookAt;
			this.lookFrom = lookFrom;
			this.lookUp = lookUp;
			this.lookUp.normalize();
			this.fieldOfView = fieldOfView;
			
			// lookFrom is already set, so the shift is zero and lookAt is kept; the call only
			// derives heading and pitch.
			this.moveToPosition (lookFrom); //sets heading and pitch to aim at lookAt
		}

		public Camera(Point lookAt, Point lookFrom, Vector lookUp){
			this.width = 100;
			this.height = 100;
			this.lookAt = lookAt;

			Vector direction = new Vector(this.lookAt);
			direction = direction.subtract (new Vector (lookFrom));
			direction.normalize ();
			// lookAt becomes the point one unit from lookFrom along the aim, the same form that
			// setOrientation produces.
			this.lookAt = direction.add (new Vector (lookFrom)).asPoint ();


			this.lookFrom = lookFrom;
			this.lookUp = lookUp;
			this.lookUp.normalize();
			this.fieldOfView = 90;

			this.pitch = Math.Asin(direction.getZ());
			// Both atan2 arguments share the factor 1/cos(pitch), so only their signs matter; for
			// a direction (0, 1, 0) pitch is 0 and heading is atan2(1, 0) = π/2.
			this.heading = Math.Atan2(direction.getY() / Math.Cos(this.pitch), direction.getX() / Math.Cos(this.pitch));


		}

		//teleports camera to a new location,
		//keeping orientation the same
		public void moveToPosition(Point p){
			// This is computed before setLookFrom because it needs the old eye point: lookFrom
			// (0,0,0), lookAt (1,0,0) and p (5,0,0) give lookAt (6,0,0).
			this.lookAt = new Point (p.getX() - this.lookFrom.getX() + this.lookAt.getX(), p.getY() - this.lookFrom.getY() + this.lookAt.getY(), p.getZ() - this.lookFrom.getZ() + this.lookAt.getZ());
			this.setLookFrom (p);

			Vector direction = new Vector (this.lookAt);
			direction = direction.subtract (new Vector (this.lookFrom));
			direction.normalize ();

			this.pitch = Math.Asin(direction.getZ());
			this.heading = Math.Atan2(direction.getY() / Math.Cos(this.pitch), direction.getX() / Math.Cos(this.pitch));
		}

		public void setOrientation(double theta, double phi){
			this.heading = theta;
			this.pitch = phi;

			this.lookAt = new Point (
				this.lookFrom.getX () + Math.Cos (phi) * Math.Cos (theta),
				this.lookFrom.getY () + Math.Cos (phi) * Math.Sin (theta),
				this.lookFrom.getZ () + Math.Sin (phi)
			);
		}

		//I don't mean `math increment` exactly, I mean that heading should be set with
		//the passed parameter added to the value it had prior to this routine call
		public void incrementHeading(double dtheta){//so you can make something like the WASD control scheme
			this.setOrientation (this.heading + dtheta, this.pitch);
		}

		public void incrementPitch(double dphi){
			double possibleNewPitch = this.pitch + dphi;
			// Pitch is kept just inside ±π/2 so cos(pitch) stays positive and the heading
			// survives; a pitch of 1.5 plus 0.2 becomes π/2 − 0.00001.
			if (possibleNewPitch >= Math.PI / 2) {
				possibleNewPitch = Math.PI / 2 - .00001;
			}
			if (possibleNewPitch <= -Math.PI / 2) {
				possibleNewPitch = -Math.PI / 2 + .00001;
			}
			this.setOrientation (this.heading, possibleNewPitch);
		}

		//in the direction it is currently facing
		public void moveForward(double distance){
			// Steps along the unit facing direction, so a nonzero pitch also changes height.
			this.moveToPosition (new Point(this.lookFrom.getX() + Math.Cos(this.pitch) * Math.Cos(this.heading) * distance, this.lookFrom.getY() + Math.Cos(this.pitch) * Math.Sin(this.heading) * distance, this.lookFrom.getZ() + Math.Sin(this.pitch) * distance));
		}

		//+x when theta == 0
		public void moveRight(double distance){
			// Moves sideways in the horizontal plane, at right angles to the heading; with heading
			// 0, a positive distance goes toward −y.
			this.moveToPosition (new Point(this.lookFrom.getX() + Math.Sin(this.heading) * distance, this.lookFrom.getY() - Math.Cos(this.heading) * distance, this.lookFrom.getZ()));
		}

		public void moveUp(double distance){
			this.moveToPosition (new Point (this.lookFrom.getX (), this.lookFrom.getY (), this.lookFrom.getZ () + distance));
		}

		public double getHeading(){
			return this.heading;
		}
		
		public double getPitch(){
			return this.pitch;
		}		

		public void setLookAt(Point l){
			this.lookAt = l;
		}
		
		public void setLookFrom(Point l){
			this.lookFrom = l;
		}
		
		public void setLookUp(Vector v){
			this.lookUp = v;
		}

		public int getWidth()
		{
			return this.width;
		}

		public int getHeight()
		{
			return this.height;
		}

		public void setWidth(int w)
		{
			this.width = w;
		}

		public void setHeight(int h)
		{
			this.height = h;
		}

		public Point getLookAt()
		{
			return this.lookAt;
		}

		public Vector getLookUp()
		{
			return this.lookUp;
		}

		public Point getLookFrom()
		{
			return this.lookFrom;
		}

		public double getFieldOfView(){
			return this.fieldOfView;
		}
	}
}
