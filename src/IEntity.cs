/// <summary>
/// Generic contract for an entity with a settable typed Id and a Name.
/// </summary>
public interface IEntity<T>
{
  T Id {get; set;}	
  string Name {get; set;}
}
