/*
 * Base for the objects in a scene: it stores the material used for shading (diffuse, specular,
 * reflective and transparent colors, a Phong exponent and an index of refraction) with plain
 * getters and setters, plus position and velocity fields for subclasses. findIntersectionWith is
 * the shared entry point that subclasses override to test a shape against another geometry.
 */
namespace Smithy
{
	public abstract class Geometry
	{
		protected MyColor diffuseColor; //object's color
		protected MyColor specularColor; //highlight color
		protected double phongConstant; //controls sharpness of highlight
		protected MyColor reflectiveColor;
		protected MyColor transparentColor;
		protected double indexOfRefraction;

		protected Point position;
		protected Vector velocity;

		public MyColor getTransparentColor(){
			return this.transparentColor;
		}

		public void setTransparentColor(MyColor t){
			this.transparentColor = t;
		}

		public double getIndexOfRefraction(){
			return this.indexOfRefraction;
		}

		public void setIndexOfRefraction(double i){
			this.indexOfRefraction = i;
		}
		
		public MyColor getReflectiveColor(){
			return this.reflectiveColor;
		}
		
		public void setReflectiveColor(MyColor r){
			this.reflectiveColor = r;
		}
		
		public MyColor getSpecularColor(){
			return this.specularColor;
		}

		public void setSpecularColor(MyColor s){
			this.specularColor = s;
		}

		public void setPhongConstant(double p){
			this.phongConstant = p;
		}

		public double getPhongConstant(){
			return this.phongConstant;
		}

		public MyColor getDiffuseColor(){
			return this.diffuseColor;
		}

		public void setDiffuseColor(MyColor d){
			this.diffuseColor = d;
		}

		//black, with no highlight, reflection or transparency, until the scene says otherwise
		protected void setDefaultMaterial(){
			this.diffuseColor = new MyColor(0, 0, 0);
			this.specularColor = new MyColor(0, 0, 0);
			this.reflectiveColor = new MyColor(0, 0, 0);
			this.transparentColor = new MyColor(0, 0, 0);
			this.indexOfRefraction = 1;
			this.phongConstant = 1;
		}

		/// <summary>
		/// By default nothing is hit: a Null object is returned rather than null, so callers test
		/// the type of the result instead of checking for a null reference.
		/// </summary>
		public virtual Geometry findIntersectionWith(Geometry other){
			return new Null();
		}
	}
}
