/*
 * Adds a parent link and an ordered child list to an Entity, forming a tree whose two sides the
 * Parent setter updates together.
 */
using System.Collections.Generic;
using Real;



namespace Real
{
	public class Instance: Entity
	{
		private Instance _parent;
		private IList<Instance> _child = new List<Instance>();



		public Instance(Entity source, Instance parent): base(source)
		{
			Parent = parent;
		}



		public void Accept(Visitor visitor)
		{
			visitor.Visit(this);

			// Visits this instance and its direct children only; grandchildren are not reached
			// from here.
			foreach(Instance child in Container)
			{
				visitor.Visit(child);
			}
		}



		public Instance Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				if(_parent != null)
				{
					_parent._child.Remove(this);
				}
				if(value != null)
				{
					_parent = value;

					_parent._child.Add(this);
				}
			}
		}

		public IList<Instance> Container
		{
			get
			{
				return _child;
			}
		}
	}
}
