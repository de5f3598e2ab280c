// Stand-in for the game's network package: values written and read in order, with the sizes
// byte 1, bool 1, ushort 2, int 4, double 8 and ZDOID 12 (long user id + uint id).
public sealed class ZPackage
{
    private readonly MemoryStream stream = new();
    private readonly BinaryWriter writer;
    private readonly BinaryReader reader;

    public ZPackage()
    {
        writer = new BinaryWriter(stream);
        reader = new BinaryReader(stream);
    }

    public ZPackage(byte[] data) : this()
    {
        stream.Write(data);
        stream.Position = 0;
    }

    public int Size() => (int)stream.Length;
    public int GetPos() => (int)stream.Position;
    public byte[] GetArray() => stream.ToArray();

    public void Write(byte value) => writer.Write(value);
    public void Write(bool value) => writer.Write(value);
    public void Write(ushort value) => writer.Write(value);
    public void Write(int value) => writer.Write(value);
    public void Write(uint value) => writer.Write(value);
    public void Write(long value) => writer.Write(value);
    public void Write(float value) => writer.Write(value);
    public void Write(double value) => writer.Write(value);
    public void Write(string value) => writer.Write(value);

    public void Write(byte[] value)
    {
        writer.Write(value.Length);
        writer.Write(value);
    }

    public void Write(ZDOID id)
    {
        writer.Write(id.UserID);
        writer.Write(id.ID);
    }

    public byte ReadByte() => reader.ReadByte();
    public bool ReadBool() => reader.ReadBoolean();
    public ushort ReadUShort() => reader.ReadUInt16();
    public int ReadInt() => reader.ReadInt32();
    public uint ReadUInt() => reader.ReadUInt32();
    public long ReadLong() => reader.ReadInt64();
    public float ReadSingle() => reader.ReadSingle();
    public double ReadDouble() => reader.ReadDouble();
    public string ReadString() => reader.ReadString();

    public byte[] ReadByteArray()
    {
        int length = reader.ReadInt32();
        byte[] data = reader.ReadBytes(length);
        return data.Length == length ? data : throw new EndOfStreamException();
    }

    public ZDOID ReadZDOID() => new(reader.ReadInt64(), reader.ReadUInt32());
}
