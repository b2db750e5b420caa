/// <summary>
/// An effect applied to a block, such as each neighbour in GameController.genAreaEffect.
/// </summary>
public delegate void BoxEffect(BoxControl box);
