using Geo.NET;
using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks
{
	/// <summary>Provides access to sketch relation properties and methods.</summary>
	public class ModelSketchRelation : SolidWorksObject<SketchRelation>
	{
		/// <summary>
		/// The interface overload casts to the concrete COM class and throws if the object is of
		/// another type.
		/// </summary>
		public ModelSketchRelation(ISketchRelation sketchRelation) : base((SketchRelation)sketchRelation) { }

		public ModelSketchRelation(SketchRelation sketchRelation) : base(sketchRelation) { }


		/// <summary>Gets or sets the value indicating whether or not the relation is currently suppressed.</summary>
		/// <value>True if the relation is suppressed, and false if it is not.</value>
		public bool Suppressed
		{
			get => _baseObject.Suppressed;
			set => _baseObject.Suppressed = value;
		}

		/// <summary>Gets the type of this sketch relation.</summary>
		/// <returns>The type of this sketch relation.</returns>
		public swConstraintType_e GetRelationType() => (swConstraintType_e)_baseObject.GetRelationType();

		/// <summary>Gets the dimension of this sketch relation, if it exists.</summary>
		/// <returns>The dimension of this sketch relation, or null if there is no dimension.</returns>
		public ModelDisplayDimension GetDisplayDimension()
			=> _baseObject.GetDisplayDimension() is IDisplayDimension comObject ? new ModelDisplayDimension(comObject) : null;

		/// <summary>Gets the type of the definition of the specified entities contained in this relation.</summary>
		/// <returns>The type of the specified entities contained in this relation for definition purposes.</returns>
		public List<swSketchRelationEntityTypes_e> GetEntitiesType() => Helpers.GetArrayAsList<swSketchRelationEntityTypes_e>(_baseObject.GetEntitiesType() as Array);

		/// <summary>Gets the entities in this relation.</summary>
		/// <returns>A list of the <see cref="ModelEntity"/> that form this sketch relation.</returns>
		public List<ModelEntity> GetEntities() => Helpers.GetArrayAsList<Entity, ModelEntity>(_baseObject.GetEntities() as Array);

		/// <summary>Gets the number of entities in this sketch relation.</summary>
		/// <returns>The number of entities in this sketch relation.</returns>
		public int GetEntitiesCount() => _baseObject.GetEntitiesCount();

		/// <summary>Gets the entities that define this sketch relation.</summary>
		/// <returns>A list of the <see cref="ModelEntity"/> that define this sketch relation.</returns>
		public List<ModelEntity> GetDefinitionEntities() => Helpers.GetArrayAsList<Entity, ModelEntity>(_baseObject.GetDefinitionEntities2() as Array);

		/// <summary>Replaces an entity in this relation with another.</summary>
		/// <returns>true if the entity is successfully replaced in this sketch relation, and false if it is not.</returns>
		public bool ReplaceEntity(ModelEntity oldEntity, Model newEntity)
		{
			// Both arguments are checked up front so a null fails here and not inside the COM
			// call.
			if (oldEntity == null)
				throw new ArgumentNullException(nameof(oldEntity));
			if (newEntity == null)
				throw new ArgumentNullException(nameof(newEntity));

			// newEntity may be any Model wrapper, not only a ModelEntity; its COM object is passed
			// through as it is.
			return _baseObject.ReplaceEntity(oldEntity.COMObject, newEntity.COMObject);
		}
	}
}
