/// <summary>
/// The train's record; a new train_id marks another train.
/// </summary>
public class FreeTrain
{
    public int train_id;
}
