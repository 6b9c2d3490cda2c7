/*
 * Builds 2D affine matrices for skeleton bones. The fields a, b, c and d are the linear part and x
 * and y the translation, so a point maps to (a*px + b*py + x, c*px + d*py + y). The constructors
 * turn one bone's rotation, shear and scale into a local matrix. CalculateSetupWorld walks up the
 * parent chain recursively, and GetInheritedInternal folds each parent's world matrix into the
 * child according to the child's transformMode. TransformMatrix composes a matrix with a local one
 * in the same way.
 */
using System;

namespace Spine {
	public struct BoneMatrix {
		public float a, b, c, d, x, y;

		/// <summary>
		/// Column (a, c) is the X axis at rotation + shearX degrees, scaled by scaleX. Column (b,
		/// d) is the Y axis at rotation + 90 + shearY, scaled by scaleY. With all angles 0 and both
		/// scales 1, this gives the identity: a=1, b=0, c=0, d=1.
		/// </summary>
		public BoneMatrix (BoneData boneData) {
			float rotationY = boneData.rotation + 90 + boneData.shearY;
			float la = MathUtils.CosDeg(boneData.rotation + boneData.shearX) * boneData.scaleX;
			float lb = MathUtils.CosDeg(rotationY) * boneData.scaleY;
			float lc = MathUtils.SinDeg(boneData.rotation + boneData.shearX) * boneData.scaleX;
			float ld = MathUtils.SinDeg(rotationY) * boneData.scaleY;

			a = la; b = lb; c = lc; d = ld;
			x = boneData.x; y = boneData.y;
		}

		public BoneMatrix (Bone bone) {
			float rotationY = bone.rotation + 90 + bone.shearY;
			float la = MathUtils.CosDeg(bone.rotation + bone.shearX) * bone.scaleX;
			float lb = MathUtils.CosDeg(rotationY) * bone.scaleY;
			float lc = MathUtils.SinDeg(bone.rotation + bone.shearX) * bone.scaleX;
			float ld = MathUtils.SinDeg(rotationY) * bone.scaleY;

			a = la; b = lb; c = lc; d = ld;
			x = bone.x; y = bone.y;
		}

		public static BoneMatrix CalculateSetupWorld (BoneData boneData) {
			// A null bone yields the all-zero default matrix. Recursion depth equals the number of
			// ancestors.
			if (boneData == null) return new BoneMatrix();
			if (boneData.parent == null)
				return GetInheritedInternal(boneData, new BoneMatrix());
			else
				return GetInheritedInternal(boneData, CalculateSetupWorld(boneData.parent));
		}

		private static BoneMatrix GetInheritedInternal (BoneData boneData, BoneMatrix parentMatrix) {
			BoneData parent = boneData.parent;

			// A root bone keeps its local matrix, so the zero matrix passed in for it is not read.
			if (parent == null) return new BoneMatrix(boneData);

			float pa = parentMatrix.a, pb = parentMatrix.b, pc = parentMatrix.c, pd = parentMatrix.d;
			BoneMatrix boneMatrix = new BoneMatrix();
			// Every mode places the bone's origin through the full parent matrix; only the linear
			// part depends on the mode.
			boneMatrix.x = pa * boneData.x + pb * boneData.y + parentMatrix.x;
			boneMatrix.y = pc * boneData.x + pd * boneData.y + parentMatrix.y;

			switch (boneData.transformMode) {
			case TransformMode.Normal: {
					float rotationY = boneData.rotation + 90 + boneData.shearY;
					float la = MathUtils.CosDeg(boneData.rotation + boneData.shearX) * boneData.scaleX;
					float lb = MathUtils.CosDeg(rotationY) * boneData.scaleY;
					float lc = MathUtils.SinDeg(boneData.rotation + boneData.shearX) * boneData.scaleX;
					float ld = MathUtils.SinDeg(rotationY) * boneData.scaleY;
					boneMatrix.a = pa * la + pb * lc;
					boneMatrix.b = pa * lb + pb * ld;
					boneMatrix.c = pc * la + pd * lc;
					boneMatrix.d = pc * lb + pd * ld;
					return boneMatrix;
				}
			case TransformMode.OnlyTranslation: {
					// OnlyTranslation keeps the local axes as computed, so parent rotation, scale
					// and shear do not reach this bone's axes.
					float rotationY = boneData.rotation + 90 + boneData.shearY;
					boneMatrix.a = MathUtils.CosDeg(boneData.rotation + boneData.shearX) * boneData.scaleX;
					boneMatrix.b = MathUtils.CosDeg(rotationY) * boneData.scaleY;
					boneMatrix.c = MathUtils.SinDeg(boneData.rotation + boneData.shearX) * boneData.scaleX;
					boneMatrix.d = MathUtils.SinDeg(rotationY) * boneData.scaleY;
					break;
				}
			case TransformMode.NoRotationOrReflection: {
					// The parent's X axis (pa, pc) is kept, and its Y axis is rebuilt
					// perpendicular to it with length |det| / |X|. Then prx, the parent's angle,
					// is subtracted from the bone's own rotation. When the X axis's squared length
					// is at most 0.0001, pa and pc are zeroed and the angle comes from the Y axis
					// instead.
					float s = pa * pa + pc * pc;
					float prx;
					if (s > 0.0001f) {
						s = Math.Abs(pa * pd - pb * pc) / s;
						pb = pc * s;
						pd = pa * s;
						prx = MathUtils.Atan2(pc, pa) * MathUtils.radDeg;
					} else {
						pa = 0;
						pc = 0;
						prx = 90 - MathUtils.Atan2(pd, pb) * MathUtils.radDeg;
					}
					float rx = boneData.rotation + boneData.shearX - prx;
					float ry = boneData.rotation + boneData.shearY - prx + 90;
					float la = MathUtils.CosDeg(rx) * boneData.scaleX;
					float lb = MathUtils.CosDeg(ry) * boneData.scaleY;
					float lc = MathUtils.SinDeg(rx) * boneData.scaleX;
					float ld = MathUtils.SinDeg(ry) * boneData.scaleY;
					boneMatrix.a = pa * la - pb * lc;
					boneMatrix.b = pa * lb - pb * ld;
					boneMatrix.c = pc * la + pd * lc;
					boneMatrix.d = pc * lb + pd * ld;

					return boneMatrix;
				}
			case TransformMode.NoScale:
			case TransformMode.NoScaleOrReflection: {
					float cos = MathUtils.CosDeg(boneData.rotation);
					float sin = MathUtils.SinDeg(boneData.rotation);
					float za = (pa * cos + pb * sin);
					float zc = (pc * cos + pd * sin);
					// Normalises the parent-rotated direction to length 1 so that parent scale
					// drops out. At or below 0.00001 the length is not inverted, so the vector
					// stays tiny.
					float s = (float)Math.Sqrt(za * za + zc * zc);
					if (s > 0.00001f)
						s = 1 / s;
					za *= s;
					zc *= s;
					s = (float)Math.Sqrt(za * za + zc * zc);
					float r = MathUtils.PI / 2 + MathUtils.Atan2(zc, za);
					float zb = MathUtils.Cos(r) * s;
					float zd = MathUtils.Sin(r) * s;
					float la = MathUtils.CosDeg(boneData.shearX) * boneData.scaleX;
					float lb = MathUtils.CosDeg(90 + boneData.shearY) * boneData.scaleY;
					float lc = MathUtils.SinDeg(boneData.shearX) * boneData.scaleX;
					float ld = MathUtils.SinDeg(90 + boneData.shearY) * boneData.scaleY;
					// Only NoScale flips the Y axis when the parent determinant is negative, which
					// keeps a parent reflection. NoScaleOrReflection never flips it.
					if (boneData.transformMode != TransformMode.NoScaleOrReflection ? pa * pd - pb * pc < 0 : false) {
						zb = -zb;
						zd = -zd;
					}
					boneMatrix.a = za * la + zb * lc;
					boneMatrix.b = za * lb + zb * ld;
					boneMatrix.c = zc * la + zd * lc;
					boneMatrix.d = zc * lb + zd * ld;
					break;
				}
			}

			return boneMatrix;
		}

		/// <summary>
		/// Treats this as the parent and returns this × local. For example, a parent with identity
		/// axes and x = 10, combined with a local x = 2, gives x = 12.
		/// </summary>
		public BoneMatrix TransformMatrix (BoneMatrix local) {
			return new BoneMatrix() {
				a = a * local.a + b * local.c,
				b = a * local.b + b * local.d,
				c = this.c * local.a + d * local.c,
				d = this.c * local.b + d * local.d,
				x = this.a * local.x + this.b * local.y + this.x,
				y = this.c * local.x + this.d * local.y + this.y
			};

		}

	}
}
