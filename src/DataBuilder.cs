/// <summary>
/// A protobuf-net type model that writes and reads a tree of game configuration objects: a Root
/// holding one GameData, Themes and WeekendEvents; Themes holding Levels and Episodes; Levels
/// holding ImpressionInfo entries; and WeekendEvents holding CollectBlocks and WeekendQuests, which
/// hold QuestRewardItems. The base TypeModel asks GetKeyImpl for a type's key, then passes that key
/// to Serialize or Deserialize, which dispatch to one _Write/_Read pair per type. Nested objects go
/// through sub-item tokens that recurse into the matching pair. The only shared state is the static
/// knownTypes table, whose index order defines every key the two switches use.
/// </summary>
public sealed class DataBuilder : ProtoBuf.Meta.TypeModel {
  /// <summary>
  /// Nothing to set up: the model keeps no per-instance state, so one instance can handle any
  /// number of writes and reads, and all type knowledge lives in the static table below and in the
  /// per-type methods.
  /// </summary>
  public DataBuilder() {
  }

  /// <summary>
  /// The position of each type in this array is its key. Serialize and Deserialize hard-code the
  /// same positions, so Level must stay at index 4, Root at 6 and so on. Inserting or reordering an
  /// entry without renumbering both switches would send objects to the wrong _Write/_Read pair and
  /// fail at the cast.
  /// </summary>
  private static readonly System.Type[] knownTypes = new System.Type[] { typeof(Data.CollectBlock), typeof(Data.Episode), typeof(Data.GameData), typeof(Data.ImpressionInfo), typeof(Data.Level), typeof(Data.QuestRewardItem), typeof(Data.Root), typeof(Data.Theme), typeof(Data.WeekendEvent), typeof(Data.WeekendQuest), };

  /// <summary>
  /// Maps a runtime type to its key by a linear search of knownTypes, which compares Type objects
  /// for exact identity.
  /// </summary>
  protected override int GetKeyImpl(System.Type type) {
    // Array.IndexOf returns -1 for any type not in the table, including a subclass of a listed
    // type, so such types get no key from this model. For example typeof(Data.Theme) gives 7 and
    // typeof(string) gives -1.
    return System.Array.IndexOf(knownTypes, type);
  }
  /// <summary>
  /// Dispatches an object to its type-specific writer using the key GetKeyImpl produced. The cast
  /// must succeed, so value must be an instance of the type at that index in knownTypes.
  /// </summary>
  protected override void Serialize(int key, object value, ProtoBuf.ProtoWriter dest) {
    // The cases appear out of index order, but each key still matches the knownTypes position of
    // the type it casts to; order inside a switch has no effect on which case runs.
    switch(key) {
      case 0: _Write((Data.CollectBlock) value, dest); break;
      case 3: _Write((Data.ImpressionInfo) value, dest); break;
      case 7: _Write((Data.Theme) value, dest); break;
      case 1: _Write((Data.Episode) value, dest); break;
      case 5: _Write((Data.QuestRewardItem) value, dest); break;
      case 2: _Write((Data.GameData) value, dest); break;
      case 4: _Write((Data.Level) value, dest); break;
      case 6: _Write((Data.Root) value, dest); break;
      case 8: _Write((Data.WeekendEvent) value, dest); break;
      case 9: _Write((Data.WeekendQuest) value, dest); break;
      // A key outside 0 to 9 writes nothing and raises no error, so a bad key produces a silently
      // empty payload rather than an exception here.
      default: break;
    }
  }
  /// <summary>
  /// Dispatches to the type-specific reader. A null value makes the reader create a fresh instance
  /// on the first field or at the end; a non-null value is filled in place, so scalar fields are
  /// overwritten and array fields are appended to.
  /// </summary>
  protected override object Deserialize(int key, object value, ProtoBuf.ProtoReader source) {
    switch(key) {
      // Casting null to a reference type is allowed, so a null value reaches _Read unchanged; a
      // value of the wrong type throws InvalidCastException here before any bytes are read.
      case 0: return _Read((Data.CollectBlock) value, source);
      case 3: return _Read((Data.ImpressionInfo) value, source);
      case 7: return _Read((Data.Theme) value, source);
      case 1: return _Read((Data.Episode) value, source);
      case 5: return _Read((Data.QuestRewardItem) value, source);
      case 2: return _Read((Data.GameData) value, source);
      case 4: return _Read((Data.Level) value, source);
      case 6: return _Read((Data.Root) value, source);
      case 8: return _Read((Data.WeekendEvent) value, source);
      case 9: return _Read((Data.WeekendQuest) value, source);
      // Only keys outside the table land here, and the caller then receives null instead of an
      // object.
      default: return null;
    }
  }
  /// <summary>
  /// Writes a CollectBlock as two int fields, 1 and 2. value0 must not be null, because GetType is
  /// called on it first; every caller that writes a CollectBlock element checks for null before
  /// calling.
  /// </summary>
  void _Write(Data.CollectBlock value0, ProtoBuf.ProtoWriter dest) {
    // Only the exact declared type is accepted; an instance of a derived type is handed to
    // ThrowUnexpectedSubtype instead of being written as if it were the base type, since this
    // model has no key for subtypes.
    if (value0.GetType() != typeof(Data.CollectBlock)) ThrowUnexpectedSubtype(typeof(Data.CollectBlock), value0.GetType());
    int fieldValue = value0.blockNumber;
    // Fields equal to their type's default are left out entirely. A blockNumber of 0 writes
    // nothing, and on read the field then keeps whatever value the new instance starts with, so
    // zero and absent cannot be told apart on the wire.
    if (fieldValue != default(int)) {
      // Field numbers and wire types here must match the cases in the CollectBlock reader below;
      // changing either side alone breaks round trips.
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue, dest);
    }
    int fieldValue1 = value0.color;
    if (fieldValue1 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue1, dest);
    }
  }
  /// <summary>
  /// Reads CollectBlock fields until the end of the current message or sub-item. Every reader in
  /// this model follows the same shape: loop over field headers, create the target lazily, dispatch
  /// on field number, skip unknown fields, and guarantee a non-null result.
  /// </summary>
  Data.CollectBlock _Read(Data.CollectBlock value0, ProtoBuf.ProtoReader source) {
    int num;
    // ReadFieldHeader returns the field number of the next entry and a value of zero or less once
    // the enclosing message or sub-item is exhausted, which ends the loop.
    while ((num = source.ReadFieldHeader()) > 0) {
      switch (num) {
        case 1:
          // The instance is created only when the first field arrives and is registered with the
          // reader through NoteObject right away, before any of its fields are assigned.
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.CollectBlock(), source);
          value0.blockNumber = source.ReadInt32();
          break;
        case 2:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.CollectBlock(), source);
          value0.color = source.ReadInt32();
          break;
        // Unknown field numbers are consumed with SkipField so that data written with extra fields
        // can still be read; without the skip the reader would try to interpret the field's
        // payload as the next header.
        default:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.CollectBlock(), source);
          source.SkipField();
          break;
      }
    }
    // A message with no fields still yields a new CollectBlock, so this method never returns null;
    // callers that add the result to a list rely on that.
    if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.CollectBlock(), source);
    return value0;
  }
  /// <summary>
  /// Writes an Episode: key as field 1, Index as field 2, count as field 3, requireStarCount as
  /// field 4 and rewardCoin as field 5. Note that count is a string and is written as
  /// length-delimited text, not as a number.
  /// </summary>
  void _Write(Data.Episode value0, ProtoBuf.ProtoWriter dest) {
    if (value0.GetType() != typeof(Data.Episode)) ThrowUnexpectedSubtype(typeof(Data.Episode), value0.GetType());
    string fieldValue = value0.key;
    // Only a null string is skipped; an empty string is not null, so it is written as field 1 with
    // zero length and reads back as an empty string rather than null.
    if (fieldValue != null) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
      ProtoBuf.ProtoWriter.WriteString(fieldValue, dest);
    }
    // Zero values of Index are omitted like every other zero int; an episode with Index 0
    // therefore carries no field 2 at all.
    int fieldValue1 = value0.Index;
    if (fieldValue1 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue1, dest);
    }
    string fieldValue2 = value0.count;
    if (fieldValue2 != null) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, dest);
      ProtoBuf.ProtoWriter.WriteString(fieldValue2, dest);
    }
    int fieldValue3 = value0.requireStarCount;
    if (fieldValue3 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue3, dest);
    }
    int fieldValue4 = value0.rewardCoin;
    if (fieldValue4 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue4, dest);
    }
  }
  /// <summary>
  /// Reads Episode fields by number, creating the instance on first use. Fields may arrive in any
  /// order and a repeated scalar field simply overwrites the earlier value, so the last occurrence
  /// wins.
  /// </summary>
  Data.Episode _Read(Data.Episode value0, ProtoBuf.ProtoReader source) {
    int num;
    while ((num = source.ReadFieldHeader()) > 0) {
      switch (num) {
        case 1:
          string fieldValue = default;
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Episode(), source);
          // If ReadString hands back null the assignment is skipped and the previous key stays in
          // place; a non-null value, including an empty one, replaces it.
          if ((fieldValue = source.ReadString()) != null) value0.key = fieldValue;
          break;
        case 2:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Episode(), source);
          value0.Index = source.ReadInt32();
          break;
        case 3:
          string fieldValue1 = default;
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Episode(), source);
          // Field 3 fills count, which is a string on this type, so reading a number-typed value
          // here would not match the writer above.
          if ((fieldValue1 = source.ReadString()) != null) value0.count = fieldValue1;
          break;
        case 4:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Episode(), source);
          value0.requireStarCount = source.ReadInt32();
          break;
        case 5:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Episode(), source);
          value0.rewardCoin = source.ReadInt32();
          break;
        default:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Episode(), source);
          source.SkipField();
          break;
      }
    }
    if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Episode(), source);
    return value0;
  }
  /// <summary>
  /// Writes GameData as a single string field, key, numbered 1; a GameData whose key is null
  /// produces an empty message body.
  /// </summary>
  void _Write(Data.GameData value0, ProtoBuf.ProtoWriter dest) {
    if (value0.GetType() != typeof(Data.GameData)) ThrowUnexpectedSubtype(typeof(Data.GameData), value0.GetType());
    string fieldValue = value0.key;
    if (fieldValue != null) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
      ProtoBuf.ProtoWriter.WriteString(fieldValue, dest);
    }
  }
  /// <summary>
  /// Reads GameData. The Root reader passes in its existing gameData, so a second field-1 sub-item
  /// for the same Root updates that object instead of replacing it.
  /// </summary>
  Data.GameData _Read(Data.GameData value0, ProtoBuf.ProtoReader source) {
    int num;
    while ((num = source.ReadFieldHeader()) > 0) {
      switch (num) {
        case 1:
          string fieldValue = default;
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.GameData(), source);
          // A later key field overwrites an earlier one; a null read leaves the stored key
          // unchanged.
          if ((fieldValue = source.ReadString()) != null) value0.key = fieldValue;
          break;
        default:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.GameData(), source);
          source.SkipField();
          break;
      }
    }
    if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.GameData(), source);
    return value0;
  }
  /// <summary>
  /// Writes ImpressionInfo with one bool and four ints, fields 1 to 5. These objects only appear
  /// nested inside Level.blockerInfos as field 95, always wrapped in a sub-item.
  /// </summary>
  void _Write(Data.ImpressionInfo value0, ProtoBuf.ProtoWriter dest) {
    if (value0.GetType() != typeof(Data.ImpressionInfo)) ThrowUnexpectedSubtype(typeof(Data.ImpressionInfo), value0.GetType());
    bool fieldValue = value0.enable;
    // A false enable writes nothing, so reading an object whose enable was false leaves enable at
    // the new instance's starting value.
    if (fieldValue != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue, dest);
    }
    // interval, minCount, maxCount and spawnCount follow the same rule: 0 is not written. Nothing
    // here checks that minCount is at most maxCount; the values are copied as they are.
    int fieldValue1 = value0.interval;
    if (fieldValue1 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue1, dest);
    }
    int fieldValue2 = value0.minCount;
    if (fieldValue2 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue2, dest);
    }
    int fieldValue3 = value0.maxCount;
    if (fieldValue3 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue3, dest);
    }
    int fieldValue4 = value0.spawnCount;
    if (fieldValue4 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue4, dest);
    }
  }
  /// <summary>
  /// Reads ImpressionInfo fields 1 to 5. It is called with a null target for each blockerInfos
  /// element, so each element becomes a new object.
  /// </summary>
  Data.ImpressionInfo _Read(Data.ImpressionInfo value0, ProtoBuf.ProtoReader source) {
    int num;
    while ((num = source.ReadFieldHeader()) > 0) {
      switch (num) {
        case 1:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.ImpressionInfo(), source);
          // ReadBoolean interprets the varint written by WriteBoolean; field 1 must keep the
          // Variant wire type on both sides.
          value0.enable = source.ReadBoolean();
          break;
        case 2:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.ImpressionInfo(), source);
          value0.interval = source.ReadInt32();
          break;
        case 3:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.ImpressionInfo(), source);
          value0.minCount = source.ReadInt32();
          break;
        case 4:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.ImpressionInfo(), source);
          value0.maxCount = source.ReadInt32();
          break;
        case 5:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.ImpressionInfo(), source);
          value0.spawnCount = source.ReadInt32();
          break;
        default:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.ImpressionInfo(), source);
          source.SkipField();
          break;
      }
    }
    // An empty sub-item still produces an ImpressionInfo with default fields, so a blockerInfos
    // entry never reads back as null.
    if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.ImpressionInfo(), source);
    return value0;
  }
  /// <summary>
  /// Writes a Level in ascending field-number order, which protobuf readers do not require but
  /// which keeps the output stable. Field numbers 11, 39 and 42 are never written; the reader
  /// treats them like any unknown field. Arrays are written unpacked, one header per element.
  /// </summary>
  void _Write(Data.Level value0, ProtoBuf.ProtoWriter dest) {
    if (value0.GetType() != typeof(Data.Level)) ThrowUnexpectedSubtype(typeof(Data.Level), value0.GetType());
    // Level key is field 1; like other strings it is skipped only when null.
    string fieldValue = value0.key;
    if (fieldValue != null) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
      ProtoBuf.ProtoWriter.WriteString(fieldValue, dest);
    }
    // Each element of panels gets its own field-2 header, and element values of 0 are still
    // written because the default check applies only to single scalar fields. For panels {3, 0, 5}
    // the output holds three field-2 entries; a null or zero-length array writes none, so both
    // read back the same way.
    int[] fieldValue1 = value0.panels;
    if (fieldValue1 != null) {
      for (int i = 0; i < fieldValue1.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue1[i], dest);
      }
    }
    // strengths, shaded, pieces and colors use the same unpacked layout with field numbers 3, 4, 5
    // and 6 respectively. The relation between these arrays, such as matching lengths, is not
    // checked here.
    int[] fieldValue2 = value0.strengths;
    if (fieldValue2 != null) {
      for (int i = 0; i < fieldValue2.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue2[i], dest);
      }
    }
    int[] fieldValue3 = value0.shaded;
    if (fieldValue3 != null) {
      for (int i = 0; i < fieldValue3.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue3[i], dest);
      }
    }
    int[] fieldValue4 = value0.pieces;
    if (fieldValue4 != null) {
      for (int i = 0; i < fieldValue4.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue4[i], dest);
      }
    }
    int[] fieldValue5 = value0.colors;
    if (fieldValue5 != null) {
      for (int i = 0; i < fieldValue5.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue5[i], dest);
      }
    }
    // panelInfos entries that are null are skipped, so the written list can be shorter than the
    // array. For {"a", null, "b"} only two field-7 entries are written and the array reads back as
    // {"a", "b"}, shifting every later index down by one.
    string[] fieldValue6 = value0.panelInfos;
    if (fieldValue6 != null) {
      for (int i = 0; i < fieldValue6.Length; ++i) {
        string fieldValue7 = fieldValue6[i];
        if (fieldValue7 != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.String, dest);
          ProtoBuf.ProtoWriter.WriteString(fieldValue7, dest);
        }
      }
    }
    // startPieces writes every element, false included, so a bool array keeps its length and
    // positions across a round trip, unlike the single bool fields below.
    bool[] fieldValue8 = value0.startPieces;
    if (fieldValue8 != null) {
      for (int i = 0; i < fieldValue8.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteBoolean(fieldValue8[i], dest);
      }
    }
    // Each mode flag from isTimerGame onward is a single bool written only when true; a level with
    // every flag false writes none of them.
    bool fieldValue9 = value0.isTimerGame;
    if (fieldValue9 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(9, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue9, dest);
    }
    bool fieldValue10 = value0.isMaxMovesGame;
    if (fieldValue10 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue10, dest);
    }
    // The field number jumps from 10 to 12 here; 11 is not used by this writer, and if it appears
    // in input the reader skips it.
    bool fieldValue11 = value0.isClearShadedGame;
    if (fieldValue11 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(12, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue11, dest);
    }
    bool fieldValue12 = value0.isClearChocolateGame;
    if (fieldValue12 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(13, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue12, dest);
    }
    bool fieldValue13 = value0.isGetTypesGame;
    if (fieldValue13 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(14, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue13, dest);
    }
    bool fieldValue14 = value0.isTreasureGame;
    if (fieldValue14 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(15, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue14, dest);
    }
    bool fieldValue15 = value0.isSpecialJewelGame;
    if (fieldValue15 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(16, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue15, dest);
    }
    bool fieldValue16 = value0.isPenguinGame;
    if (fieldValue16 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(17, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue16, dest);
    }
    bool fieldValue17 = value0.isYetiGame;
    if (fieldValue17 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(18, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue17, dest);
    }
    // givenTime is the only float field and is written as a 4-byte Fixed32. The skip test uses
    // float equality, so both 0f and -0f are left out, while NaN compares unequal to 0 and is
    // written.
    float fieldValue18 = value0.givenTime;
    if (fieldValue18 != default(float)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(19, ProtoBuf.WireType.Fixed32, dest);
      ProtoBuf.ProtoWriter.WriteSingle(fieldValue18, dest);
    }
    // allowedMoves is a signed int written as a plain varint, so a negative value would take ten
    // bytes on the wire rather than failing.
    int fieldValue19 = value0.allowedMoves;
    if (fieldValue19 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(20, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue19, dest);
    }
    bool fieldValue20 = value0.scoreRequiredWin;
    if (fieldValue20 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(21, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue20, dest);
    }
    bool fieldValue21 = value0.scoreEndsGame;
    if (fieldValue21 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(22, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue21, dest);
    }
    // scoreToReach is repeated under field 23 with one header per entry; its length is written as
    // it is, with no link to any flag above.
    int[] fieldValue22 = value0.scoreToReach;
    if (fieldValue22 != null) {
      for (int i = 0; i < fieldValue22.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(23, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue22[i], dest);
      }
    }
    bool fieldValue23 = value0.shadesRequiredWin;
    if (fieldValue23 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(24, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue23, dest);
    }
    bool fieldValue24 = value0.shadesEndsGame;
    if (fieldValue24 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(25, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue24, dest);
    }
    bool fieldValue25 = value0.chocolateRequiredWin;
    if (fieldValue25 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(26, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue25, dest);
    }
    bool fieldValue26 = value0.chocolateEndsGame;
    if (fieldValue26 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(27, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue26, dest);
    }
    bool fieldValue27 = value0.typesRequiredWin;
    if (fieldValue27 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(28, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue27, dest);
    }
    bool fieldValue28 = value0.typesEndsGame;
    if (fieldValue28 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(29, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue28, dest);
    }
    // numToGet uses field 30, one entry per element, zero values included.
    int[] fieldValue29 = value0.numToGet;
    if (fieldValue29 != null) {
      for (int i = 0; i < fieldValue29.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(30, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue29[i], dest);
      }
    }
    bool fieldValue30 = value0.treasureRequiredWin;
    if (fieldValue30 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(31, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue30, dest);
    }
    bool fieldValue31 = value0.treasureEndsGame;
    if (fieldValue31 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(32, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue31, dest);
    }
    bool fieldValue32 = value0.enableTreasure;
    if (fieldValue32 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(33, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue32, dest);
    }
    // icePop through chanceToSpawn are independent int fields 34 to 37; each 0 is omitted.
    int fieldValue33 = value0.icePop;
    if (fieldValue33 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(34, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue33, dest);
    }
    int fieldValue34 = value0.icecreamCone;
    if (fieldValue34 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(35, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue34, dest);
    }
    int fieldValue35 = value0.maxOnScreen;
    if (fieldValue35 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(36, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue35, dest);
    }
    int fieldValue36 = value0.chanceToSpawn;
    if (fieldValue36 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(37, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue36, dest);
    }
    // treasureGoal is repeated field 38; an empty array and a null array produce identical output.
    int[] fieldValue37 = value0.treasureGoal;
    if (fieldValue37 != null) {
      for (int i = 0; i < fieldValue37.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(38, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue37[i], dest);
      }
    }
    // The next field after 38 is 40; field 39 is not written by this model.
    int[] fieldValue38 = value0.easyProbability;
    if (fieldValue38 != null) {
      for (int i = 0; i < fieldValue38.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(40, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue38[i], dest);
      }
    }
    int[] fieldValue39 = value0.normalProbability;
    if (fieldValue39 != null) {
      for (int i = 0; i < fieldValue39.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(41, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue39[i], dest);
      }
    }
    // Field 42 is skipped as well; enableTimeBomb uses 43, followed by its int settings 44 to 47.
    bool fieldValue40 = value0.enableTimeBomb;
    if (fieldValue40 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(43, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue40, dest);
    }
    int fieldValue41 = value0.movePerTimeBomb;
    if (fieldValue41 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(44, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue41, dest);
    }
    int fieldValue42 = value0.minTimeBombCount;
    if (fieldValue42 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(45, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue42, dest);
    }
    int fieldValue43 = value0.maxTimeBombCount;
    if (fieldValue43 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(46, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue43, dest);
    }
    int fieldValue44 = value0.defaultFallBackTime;
    if (fieldValue44 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(47, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue44, dest);
    }
    // fallBackTime is the repeated field 48, separate from the single defaultFallBackTime in 47.
    int[] fieldValue45 = value0.fallBackTime;
    if (fieldValue45 != null) {
      for (int i = 0; i < fieldValue45.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(48, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue45[i], dest);
      }
    }
    // The spiral snow settings occupy 49 to 52 and follow the flag-then-counts pattern used for
    // time bombs.
    bool fieldValue46 = value0.enableSpiralSnow;
    if (fieldValue46 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(49, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue46, dest);
    }
    int fieldValue47 = value0.movePerSpiralSnow;
    if (fieldValue47 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue47, dest);
    }
    int fieldValue48 = value0.minSpiralSnowCount;
    if (fieldValue48 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue48, dest);
    }
    int fieldValue49 = value0.maxSpiralSnowCount;
    if (fieldValue49 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue49, dest);
    }
    // specialJewels is repeated field 53.
    int[] fieldValue50 = value0.specialJewels;
    if (fieldValue50 != null) {
      for (int i = 0; i < fieldValue50.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(53, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue50[i], dest);
      }
    }
    int fieldValue51 = value0.maxPenguinOnScreen;
    if (fieldValue51 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(54, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue51, dest);
    }
    int fieldValue52 = value0.numberOfPenguin;
    if (fieldValue52 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(55, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue52, dest);
    }
    // penguinSpawn is repeated field 56, sitting between the single penguin counts 54, 55 and 57.
    int[] fieldValue53 = value0.penguinSpawn;
    if (fieldValue53 != null) {
      for (int i = 0; i < fieldValue53.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(56, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue53[i], dest);
      }
    }
    int fieldValue54 = value0.movePerPenguin;
    if (fieldValue54 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(57, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue54, dest);
    }
    // Mystery piece settings use 58 to 62, with the convert probability list as repeated field 62.
    bool fieldValue55 = value0.enableMysteryPiece;
    if (fieldValue55 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(58, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue55, dest);
    }
    int fieldValue56 = value0.movePerMysteryPiece;
    if (fieldValue56 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(59, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue56, dest);
    }
    int fieldValue57 = value0.minMysteryPieceCount;
    if (fieldValue57 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(60, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue57, dest);
    }
    int fieldValue58 = value0.maxMysteryPieceCount;
    if (fieldValue58 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(61, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue58, dest);
    }
    int[] fieldValue59 = value0.mysteryPieceConvertProbability;
    if (fieldValue59 != null) {
      for (int i = 0; i < fieldValue59.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(62, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue59[i], dest);
      }
    }
    // Chameleon settings use 63 to 67, ending with the repeated spawn column list.
    bool fieldValue60 = value0.enableChameleon;
    if (fieldValue60 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(63, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue60, dest);
    }
    int fieldValue61 = value0.movePerChameleon;
    if (fieldValue61 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(64, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue61, dest);
    }
    int fieldValue62 = value0.minChameleonPieceCount;
    if (fieldValue62 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(65, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue62, dest);
    }
    int fieldValue63 = value0.maxChameleonPieceCount;
    if (fieldValue63 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(66, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue63, dest);
    }
    int[] fieldValue64 = value0.chameleonSpawnColumn;
    if (fieldValue64 != null) {
      for (int i = 0; i < fieldValue64.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(67, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue64[i], dest);
      }
    }
    // The yeti group covers 68 to 76: single ints first, then two repeated lists,
    // attackConvertProbability as 75 and yetiBallSpawnColumn as 76.
    int fieldValue65 = value0.yetiHealth;
    if (fieldValue65 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(68, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue65, dest);
    }
    int fieldValue66 = value0.attackPerMove;
    if (fieldValue66 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(69, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue66, dest);
    }
    int fieldValue67 = value0.yetiBallDropProbability;
    if (fieldValue67 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(70, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue67, dest);
    }
    int fieldValue68 = value0.minYetiBallPieceCount;
    if (fieldValue68 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(71, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue68, dest);
    }
    int fieldValue69 = value0.maxYetiBallPieceCount;
    if (fieldValue69 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(72, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue69, dest);
    }
    int fieldValue70 = value0.minYetiAttackCount;
    if (fieldValue70 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(73, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue70, dest);
    }
    int fieldValue71 = value0.maxYetiAttackCount;
    if (fieldValue71 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(74, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue71, dest);
    }
    int[] fieldValue72 = value0.attackConvertProbability;
    if (fieldValue72 != null) {
      for (int i = 0; i < fieldValue72.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(75, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue72[i], dest);
      }
    }
    int[] fieldValue73 = value0.yetiBallSpawnColumn;
    if (fieldValue73 != null) {
      for (int i = 0; i < fieldValue73.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(76, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue73[i], dest);
      }
    }
    // episodeIdx is field 77 and is omitted when 0, so a level linked to the first index carries
    // no field 77.
    int fieldValue74 = value0.episodeIdx;
    if (fieldValue74 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(77, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue74, dest);
    }
    // portalTypes and portalIndices are separate repeated fields 78 and 79; nothing here keeps
    // them the same length.
    int[] fieldValue75 = value0.portalTypes;
    if (fieldValue75 != null) {
      for (int i = 0; i < fieldValue75.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(78, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue75[i], dest);
      }
    }
    int[] fieldValue76 = value0.portalIndices;
    if (fieldValue76 != null) {
      for (int i = 0; i < fieldValue76.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(79, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue76[i], dest);
      }
    }
    int[] fieldValue77 = value0.defaultSpawnColumn;
    if (fieldValue77 != null) {
      for (int i = 0; i < fieldValue77.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(80, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue77[i], dest);
      }
    }
    // The per-move spawn counts for each spawner kind sit together in fields 81 to 86, apart from
    // the glazer count in 112.
    int fieldValue78 = value0.movePerTreasure;
    if (fieldValue78 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(81, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue78, dest);
    }
    int fieldValue79 = value0.treasureSpawnCountPerMove;
    if (fieldValue79 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(82, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue79, dest);
    }
    int fieldValue80 = value0.spiralSnowSpawnCountPerMove;
    if (fieldValue80 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(83, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue80, dest);
    }
    int fieldValue81 = value0.timeBombSpawnCountPerMove;
    if (fieldValue81 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(84, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue81, dest);
    }
    int fieldValue82 = value0.mysteryPieceSpawnCountPerMove;
    if (fieldValue82 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(85, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue82, dest);
    }
    int fieldValue83 = value0.chameleonSpawnCountPerMove;
    if (fieldValue83 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(86, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue83, dest);
    }
    // The clear-goal flags 87 to 92 are single bools, each omitted when false.
    bool fieldValue84 = value0.isClearBlockerGame;
    if (fieldValue84 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(87, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue84, dest);
    }
    bool fieldValue85 = value0.isClearCageGame;
    if (fieldValue85 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(88, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue85, dest);
    }
    bool fieldValue86 = value0.isClearSnowGame;
    if (fieldValue86 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(89, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue86, dest);
    }
    bool fieldValue87 = value0.isClearIcingGame;
    if (fieldValue87 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(90, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue87, dest);
    }
    bool fieldValue88 = value0.isClearTimeBombGame;
    if (fieldValue88 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(91, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue88, dest);
    }
    bool fieldValue89 = value0.isClearMysteryGame;
    if (fieldValue89 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(92, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue89, dest);
    }
    // treasures and blockers are repeated int fields 93 and 94.
    int[] fieldValue90 = value0.treasures;
    if (fieldValue90 != null) {
      for (int i = 0; i < fieldValue90.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(93, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue90[i], dest);
      }
    }
    int[] fieldValue91 = value0.blockers;
    if (fieldValue91 != null) {
      for (int i = 0; i < fieldValue91.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(94, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue91[i], dest);
      }
    }
    // blockerInfos holds nested messages: each non-null element is written as a length-delimited
    // field 95 containing a full ImpressionInfo, and null elements are dropped, so the list can
    // shrink on a round trip just as panelInfos can.
    Data.ImpressionInfo[] fieldValue92 = value0.blockerInfos;
    if (fieldValue92 != null) {
      for (int i = 0; i < fieldValue92.Length; ++i) {
        Data.ImpressionInfo fieldValue93 = fieldValue92[i];
        if (fieldValue93 != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(95, ProtoBuf.WireType.String, dest);
          // StartSubItem reserves the length prefix and returns a token; the nested _Write must
          // complete and EndSubItem must get this same token before any other field is written, or
          // the length and the following bytes would not line up.
          ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(fieldValue93, dest);
          _Write(fieldValue93, dest);
          ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
      }
    }
    // treasureSpawnColumn is field 96, written after the nested blockerInfos entries.
    int[] fieldValue94 = value0.treasureSpawnColumn;
    if (fieldValue94 != null) {
      for (int i = 0; i < fieldValue94.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(96, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue94[i], dest);
      }
    }
    bool fieldValue95 = value0.isClearCakeGame;
    if (fieldValue95 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(97, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue95, dest);
    }
    bool fieldValue96 = value0.isClearChameleonGame;
    if (fieldValue96 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(98, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue96, dest);
    }
    // numberOfChameleon and numberOfPie are single counts, fields 99 and 101, each omitted when 0.
    int fieldValue97 = value0.numberOfChameleon;
    if (fieldValue97 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(99, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue97, dest);
    }
    bool fieldValue98 = value0.isClearPieGame;
    if (fieldValue98 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(100, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue98, dest);
    }
    int fieldValue99 = value0.numberOfPie;
    if (fieldValue99 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(101, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue99, dest);
    }
    // The lava cake piece number and color are fields 102 and 103; a color of 0 is not written and
    // therefore reads back as the instance's starting value.
    int fieldValue100 = value0.pieceNumberForLavaCake;
    if (fieldValue100 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(102, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue100, dest);
    }
    int fieldValue101 = value0.pieceColorForLavaCake;
    if (fieldValue101 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(103, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue101, dest);
    }
    int[] fieldValue102 = value0.blockerSpawnColumn;
    if (fieldValue102 != null) {
      for (int i = 0; i < fieldValue102.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(104, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue102[i], dest);
      }
    }
    // difficulty is a plain int in field 105 with no range check; 0 is omitted.
    int fieldValue103 = value0.difficulty;
    if (fieldValue103 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(105, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue103, dest);
    }
    // stealPieceConvertProbability is repeated field 106, one varint per entry.
    int[] fieldValue104 = value0.stealPieceConvertProbability;
    if (fieldValue104 != null) {
      for (int i = 0; i < fieldValue104.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(106, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue104[i], dest);
      }
    }
    int fieldValue105 = value0.numberOfSnow;
    if (fieldValue105 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(107, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue105, dest);
    }
    // The glazer group occupies 108 to 113 and follows the same enable, move, min, max, per-move
    // count and column layout as the other spawners.
    bool fieldValue106 = value0.enableGlazer;
    if (fieldValue106 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(108, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue106, dest);
    }
    int fieldValue107 = value0.movePerGlazer;
    if (fieldValue107 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(109, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue107, dest);
    }
    int fieldValue108 = value0.minGlazerPieceCount;
    if (fieldValue108 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(110, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue108, dest);
    }
    int fieldValue109 = value0.maxGlazerPieceCount;
    if (fieldValue109 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(111, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue109, dest);
    }
    int fieldValue110 = value0.glazerSpawnCountPerMove;
    if (fieldValue110 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(112, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue110, dest);
    }
    // glazerSpawnColumn, field 113, is the last and highest field written for a Level.
    int[] fieldValue111 = value0.glazerSpawnColumn;
    if (fieldValue111 != null) {
      for (int i = 0; i < fieldValue111.Length; ++i) {
        ProtoBuf.ProtoWriter.WriteFieldHeader(113, ProtoBuf.WireType.Variant, dest);
        ProtoBuf.ProtoWriter.WriteInt32(fieldValue111[i], dest);
      }
    }
  }
  /// <summary>
  /// Reads a Level by field number. Single fields overwrite; repeated fields append to the current
  /// array. Each repeated int or bool field accepts both packed input (one length-delimited block)
  /// and unpacked input (one header per value), though the writer above only ever produces the
  /// unpacked form.
  /// </summary>
  Data.Level _Read(Data.Level value0, ProtoBuf.ProtoReader source) {
    int num;
    while ((num = source.ReadFieldHeader()) > 0) {
      switch (num) {
        case 1:
          string fieldValue = default;
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          if ((fieldValue = source.ReadString()) != null) value0.key = fieldValue;
          break;
        // Braces give each repeated case its own scope so the oldArray, newItems and merged names
        // can be reused in every case of the switch.
        case 2: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          // The existing array is captured before reading so that the new values can be appended
          // to it rather than replacing it.
          int[] oldArray = value0.panels;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          // A String wire type on an int field means packed encoding: the values sit back to back
          // inside one length-delimited block, and HasSubValue keeps reading varints until that
          // block is used up.
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          // The result is a new array holding the old entries followed by the new ones. With
          // panels {1, 2} already present and the input giving 3 and 4, the array becomes {1, 2,
          // 3, 4}; with no old array the length is just the new count.
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          // Separate runs of the same field, broken by other fields, reach this case again and
          // keep appending, so the order of values in the input is kept.
          value0.panels = merged;
          break;
        }
        case 3: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.strengths;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.strengths = merged;
          break;
        }
        case 4: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.shaded;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.shaded = merged;
          break;
        }
        case 5: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.pieces;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.pieces = merged;
          break;
        }
        case 6: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.colors;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.colors = merged;
          break;
        }
        // panelInfos has no packed branch because strings cannot be packed; each field-7 entry is
        // read and appended as returned by ReadString, with no null filter.
        case 7: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          string[] oldArray = value0.panelInfos;
          System.Collections.Generic.List<string> newItems = new System.Collections.Generic.List<string>();
          do {
            newItems.Add(source.ReadString());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          string[] merged = new string[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.panelInfos = merged;
          break;
        }
        // Booleans may also arrive packed; each packed entry is read as a varint and turned into a
        // bool by ReadBoolean.
        case 8: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          bool[] oldArray = value0.startPieces;
          System.Collections.Generic.List<bool> newItems = new System.Collections.Generic.List<bool>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadBoolean());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadBoolean());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          bool[] merged = new bool[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.startPieces = merged;
          break;
        }
        // Single bool flags are read directly; a repeated header for the same flag replaces the
        // earlier value.
        case 9:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isTimerGame = source.ReadBoolean();
          break;
        case 10:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isMaxMovesGame = source.ReadBoolean();
          break;
        case 12:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isClearShadedGame = source.ReadBoolean();
          break;
        case 13:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isClearChocolateGame = source.ReadBoolean();
          break;
        case 14:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isGetTypesGame = source.ReadBoolean();
          break;
        case 15:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isTreasureGame = source.ReadBoolean();
          break;
        case 16:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isSpecialJewelGame = source.ReadBoolean();
          break;
        case 17:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isPenguinGame = source.ReadBoolean();
          break;
        case 18:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isYetiGame = source.ReadBoolean();
          break;
        // givenTime must arrive as Fixed32 to match the writer; ReadSingle reads the four bytes as
        // a float.
        case 19:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.givenTime = source.ReadSingle();
          break;
        case 20:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.allowedMoves = source.ReadInt32();
          break;
        case 21:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.scoreRequiredWin = source.ReadBoolean();
          break;
        case 22:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.scoreEndsGame = source.ReadBoolean();
          break;
        // scoreToReach appends like the other repeated fields, so reading a second copy of the
        // same level data into an existing object would double the list.
        case 23: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.scoreToReach;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.scoreToReach = merged;
          break;
        }
        case 24:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.shadesRequiredWin = source.ReadBoolean();
          break;
        case 25:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.shadesEndsGame = source.ReadBoolean();
          break;
        case 26:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.chocolateRequiredWin = source.ReadBoolean();
          break;
        case 27:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.chocolateEndsGame = source.ReadBoolean();
          break;
        case 28:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.typesRequiredWin = source.ReadBoolean();
          break;
        case 29:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.typesEndsGame = source.ReadBoolean();
          break;
        case 30: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.numToGet;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.numToGet = merged;
          break;
        }
        case 31:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.treasureRequiredWin = source.ReadBoolean();
          break;
        case 32:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.treasureEndsGame = source.ReadBoolean();
          break;
        case 33:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.enableTreasure = source.ReadBoolean();
          break;
        case 34:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.icePop = source.ReadInt32();
          break;
        case 35:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.icecreamCone = source.ReadInt32();
          break;
        case 36:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.maxOnScreen = source.ReadInt32();
          break;
        case 37:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.chanceToSpawn = source.ReadInt32();
          break;
        // treasureGoal is read with the same packed-or-unpacked merge as panels.
        case 38: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.treasureGoal;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.treasureGoal = merged;
          break;
        }
        // Fields 40 and 41 are read here; 39 has no case and falls through to SkipField.
        case 40: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.easyProbability;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.easyProbability = merged;
          break;
        }
        case 41: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.normalProbability;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.normalProbability = merged;
          break;
        }
        // Field 42 likewise has no case, so the time bomb settings start at 43.
        case 43:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.enableTimeBomb = source.ReadBoolean();
          break;
        case 44:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.movePerTimeBomb = source.ReadInt32();
          break;
        case 45:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.minTimeBombCount = source.ReadInt32();
          break;
        case 46:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.maxTimeBombCount = source.ReadInt32();
          break;
        case 47:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.defaultFallBackTime = source.ReadInt32();
          break;
        // fallBackTime collects field-48 values into a separate array from the single field-47
        // value.
        case 48: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.fallBackTime;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.fallBackTime = merged;
          break;
        }
        case 49:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.enableSpiralSnow = source.ReadBoolean();
          break;
        case 50:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.movePerSpiralSnow = source.ReadInt32();
          break;
        case 51:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.minSpiralSnowCount = source.ReadInt32();
          break;
        case 52:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.maxSpiralSnowCount = source.ReadInt32();
          break;
        // specialJewels accepts packed or unpacked input and appends.
        case 53: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.specialJewels;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.specialJewels = merged;
          break;
        }
        case 54:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.maxPenguinOnScreen = source.ReadInt32();
          break;
        case 55:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.numberOfPenguin = source.ReadInt32();
          break;
        case 56: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.penguinSpawn;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.penguinSpawn = merged;
          break;
        }
        case 57:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.movePerPenguin = source.ReadInt32();
          break;
        case 58:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.enableMysteryPiece = source.ReadBoolean();
          break;
        case 59:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.movePerMysteryPiece = source.ReadInt32();
          break;
        case 60:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.minMysteryPieceCount = source.ReadInt32();
          break;
        case 61:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.maxMysteryPieceCount = source.ReadInt32();
          break;
        case 62: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.mysteryPieceConvertProbability;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.mysteryPieceConvertProbability = merged;
          break;
        }
        case 63:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.enableChameleon = source.ReadBoolean();
          break;
        case 64:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.movePerChameleon = source.ReadInt32();
          break;
        case 65:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.minChameleonPieceCount = source.ReadInt32();
          break;
        case 66:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.maxChameleonPieceCount = source.ReadInt32();
          break;
        // chameleonSpawnColumn follows the same merge steps, ending with a new array assigned back
        // to the level.
        case 67: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.chameleonSpawnColumn;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.chameleonSpawnColumn = merged;
          break;
        }
        case 68:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.yetiHealth = source.ReadInt32();
          break;
        case 69:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.attackPerMove = source.ReadInt32();
          break;
        case 70:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.yetiBallDropProbability = source.ReadInt32();
          break;
        case 71:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.minYetiBallPieceCount = source.ReadInt32();
          break;
        case 72:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.maxYetiBallPieceCount = source.ReadInt32();
          break;
        case 73:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.minYetiAttackCount = source.ReadInt32();
          break;
        case 74:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.maxYetiAttackCount = source.ReadInt32();
          break;
        case 75: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.attackConvertProbability;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.attackConvertProbability = merged;
          break;
        }
        case 76: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.yetiBallSpawnColumn;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.yetiBallSpawnColumn = merged;
          break;
        }
        case 77:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.episodeIdx = source.ReadInt32();
          break;
        // portalTypes and portalIndices are merged independently, so input with differing counts
        // gives arrays of differing lengths.
        case 78: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.portalTypes;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.portalTypes = merged;
          break;
        }
        case 79: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.portalIndices;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.portalIndices = merged;
          break;
        }
        case 80: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.defaultSpawnColumn;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.defaultSpawnColumn = merged;
          break;
        }
        case 81:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.movePerTreasure = source.ReadInt32();
          break;
        case 82:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.treasureSpawnCountPerMove = source.ReadInt32();
          break;
        case 83:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.spiralSnowSpawnCountPerMove = source.ReadInt32();
          break;
        case 84:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.timeBombSpawnCountPerMove = source.ReadInt32();
          break;
        case 85:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.mysteryPieceSpawnCountPerMove = source.ReadInt32();
          break;
        case 86:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.chameleonSpawnCountPerMove = source.ReadInt32();
          break;
        case 87:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isClearBlockerGame = source.ReadBoolean();
          break;
        case 88:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isClearCageGame = source.ReadBoolean();
          break;
        case 89:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isClearSnowGame = source.ReadBoolean();
          break;
        case 90:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isClearIcingGame = source.ReadBoolean();
          break;
        case 91:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isClearTimeBombGame = source.ReadBoolean();
          break;
        case 92:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isClearMysteryGame = source.ReadBoolean();
          break;
        case 93: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.treasures;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.treasures = merged;
          break;
        }
        case 94: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.blockers;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.blockers = merged;
          break;
        }
        // blockerInfos elements are nested messages, so there is no packed form: each field-95
        // entry is opened as a sub-item, read into a new ImpressionInfo and closed before the next
        // header is checked.
        case 95: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          Data.ImpressionInfo[] oldArray = value0.blockerInfos;
          System.Collections.Generic.List<Data.ImpressionInfo> newItems = new System.Collections.Generic.List<Data.ImpressionInfo>();
          do {
            ProtoBuf.SubItemToken itemToken = ProtoBuf.ProtoReader.StartSubItem(source);
            // Passing null makes each element a new object rather than reusing an existing one,
            // and since _Read never returns null the list holds no null entries.
            Data.ImpressionInfo item = _Read((Data.ImpressionInfo) null, source);
            // EndSubItem must receive the token from the matching StartSubItem; it moves the
            // reader back to the outer Level so that TryReadFieldHeader sees the next Level field.
            ProtoBuf.ProtoReader.EndSubItem(itemToken, source);
            newItems.Add(item);
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          Data.ImpressionInfo[] merged = new Data.ImpressionInfo[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.blockerInfos = merged;
          break;
        }
        case 96: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.treasureSpawnColumn;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.treasureSpawnColumn = merged;
          break;
        }
        case 97:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isClearCakeGame = source.ReadBoolean();
          break;
        case 98:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isClearChameleonGame = source.ReadBoolean();
          break;
        case 99:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.numberOfChameleon = source.ReadInt32();
          break;
        case 100:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.isClearPieGame = source.ReadBoolean();
          break;
        case 101:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.numberOfPie = source.ReadInt32();
          break;
        case 102:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.pieceNumberForLavaCake = source.ReadInt32();
          break;
        case 103:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.pieceColorForLavaCake = source.ReadInt32();
          break;
        // blockerSpawnColumn, field 104, is merged like the other int lists.
        case 104: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.blockerSpawnColumn;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.blockerSpawnColumn = merged;
          break;
        }
        case 105:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.difficulty = source.ReadInt32();
          break;
        case 106: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.stealPieceConvertProbability;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.stealPieceConvertProbability = merged;
          break;
        }
        case 107:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.numberOfSnow = source.ReadInt32();
          break;
        case 108:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.enableGlazer = source.ReadBoolean();
          break;
        case 109:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.movePerGlazer = source.ReadInt32();
          break;
        case 110:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.minGlazerPieceCount = source.ReadInt32();
          break;
        case 111:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.maxGlazerPieceCount = source.ReadInt32();
          break;
        case 112:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          value0.glazerSpawnCountPerMove = source.ReadInt32();
          break;
        // glazerSpawnColumn is the highest-numbered case; anything above 113 is handled by the
        // default branch.
        case 113: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          int[] oldArray = value0.glazerSpawnColumn;
          System.Collections.Generic.List<int> newItems = new System.Collections.Generic.List<int>();
          if (source.WireType == ProtoBuf.WireType.String) {
            ProtoBuf.SubItemToken packedToken = ProtoBuf.ProtoReader.StartSubItem(source);
            while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source)) newItems.Add(source.ReadInt32());
            ProtoBuf.ProtoReader.EndSubItem(packedToken, source);
          } else do {
            newItems.Add(source.ReadInt32());
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          int[] merged = new int[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.glazerSpawnColumn = merged;
          break;
        }
        // Unknown numbers, including 11, 39 and 42, are skipped after the Level is created, so an
        // input made only of unknown fields still produces a Level.
        default:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
          source.SkipField();
          break;
      }
    }
    // A Level sub-item with no fields still becomes a new Level, which keeps Theme.levels free of
    // nulls.
    if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Level(), source);
    return value0;
  }
  /// <summary>
  /// Writes a QuestRewardItem as rewardCount in field 1 and typeNumber in field 2; a zero count or
  /// zero type is left out.
  /// </summary>
  void _Write(Data.QuestRewardItem value0, ProtoBuf.ProtoWriter dest) {
    if (value0.GetType() != typeof(Data.QuestRewardItem)) ThrowUnexpectedSubtype(typeof(Data.QuestRewardItem), value0.GetType());
    int fieldValue = value0.rewardCount;
    if (fieldValue != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue, dest);
    }
    int fieldValue1 = value0.typeNumber;
    if (fieldValue1 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue1, dest);
    }
  }
  /// <summary>
  /// Reads the two int fields of a QuestRewardItem; it is called once per rewardItems entry with a
  /// null target.
  /// </summary>
  Data.QuestRewardItem _Read(Data.QuestRewardItem value0, ProtoBuf.ProtoReader source) {
    int num;
    while ((num = source.ReadFieldHeader()) > 0) {
      switch (num) {
        case 1:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.QuestRewardItem(), source);
          value0.rewardCount = source.ReadInt32();
          break;
        case 2:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.QuestRewardItem(), source);
          value0.typeNumber = source.ReadInt32();
          break;
        default:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.QuestRewardItem(), source);
          source.SkipField();
          break;
      }
    }
    if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.QuestRewardItem(), source);
    // The result is never null, even for an empty sub-item.
    return value0;
  }
  /// <summary>
  /// Writes the top-level Root: gameData as nested field 1, then each Theme as field 2 and each
  /// WeekendEvent as field 3, all as length-delimited sub-items.
  /// </summary>
  void _Write(Data.Root value0, ProtoBuf.ProtoWriter dest) {
    if (value0.GetType() != typeof(Data.Root)) ThrowUnexpectedSubtype(typeof(Data.Root), value0.GetType());
    Data.GameData fieldValue = value0.gameData;
    // A null gameData writes nothing; the reader then leaves the Root's gameData as it was
    // created.
    if (fieldValue != null) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
      // The token opened for gameData is closed right after its body is written, before the themes
      // loop starts.
      ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(fieldValue, dest);
      _Write(fieldValue, dest);
      ProtoBuf.ProtoWriter.EndSubItem(token, dest);
    }
    Data.Theme[] fieldValue1 = value0.themes;
    if (fieldValue1 != null) {
      for (int i = 0; i < fieldValue1.Length; ++i) {
        Data.Theme fieldValue2 = fieldValue1[i];
        // Null themes are skipped, so the themes array reads back without them and with shifted
        // positions.
        if (fieldValue2 != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, dest);
          ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(fieldValue2, dest);
          _Write(fieldValue2, dest);
          ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
      }
    }
    Data.WeekendEvent[] fieldValue3 = value0.weekendEvents;
    if (fieldValue3 != null) {
      for (int i = 0; i < fieldValue3.Length; ++i) {
        Data.WeekendEvent fieldValue4 = fieldValue3[i];
        // Null weekend events are dropped the same way.
        if (fieldValue4 != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, dest);
          ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(fieldValue4, dest);
          _Write(fieldValue4, dest);
          ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
      }
    }
  }
  /// <summary>
  /// Reads the top-level Root. gameData is read into the existing object, while themes and
  /// weekendEvents grow by appending new elements.
  /// </summary>
  Data.Root _Read(Data.Root value0, ProtoBuf.ProtoReader source) {
    int num;
    while ((num = source.ReadFieldHeader()) > 0) {
      switch (num) {
        case 1:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Root(), source);
          // This token is declared in the switch's shared scope, which is why the later cases wrap
          // their own variables in braces.
          ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
          // The current gameData is passed in, so a second field-1 sub-item updates the same
          // GameData instead of creating another; when it is null, the GameData reader creates
          // one.
          Data.GameData gameData = _Read(value0.gameData, source);
          ProtoBuf.ProtoReader.EndSubItem(token, source);
          // The GameData reader never returns null, so this assignment always happens and stores
          // either the same object or the newly created one.
          if (gameData != null) value0.gameData = gameData;
          break;
        case 2: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Root(), source);
          Data.Theme[] oldArray = value0.themes;
          System.Collections.Generic.List<Data.Theme> newItems = new System.Collections.Generic.List<Data.Theme>();
          // Each Theme entry is a sub-item read into a new Theme; consecutive field-2 entries are
          // gathered in this loop before merging.
          do {
            ProtoBuf.SubItemToken itemToken = ProtoBuf.ProtoReader.StartSubItem(source);
            Data.Theme item = _Read((Data.Theme) null, source);
            ProtoBuf.ProtoReader.EndSubItem(itemToken, source);
            newItems.Add(item);
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          Data.Theme[] merged = new Data.Theme[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          // The old themes, if any, stay first and the new ones follow, so reading two Root
          // payloads into one object concatenates their theme lists.
          value0.themes = merged;
          break;
        }
        case 3: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Root(), source);
          Data.WeekendEvent[] oldArray = value0.weekendEvents;
          System.Collections.Generic.List<Data.WeekendEvent> newItems = new System.Collections.Generic.List<Data.WeekendEvent>();
          // WeekendEvents are gathered the same way under field 3.
          do {
            ProtoBuf.SubItemToken itemToken = ProtoBuf.ProtoReader.StartSubItem(source);
            Data.WeekendEvent item = _Read((Data.WeekendEvent) null, source);
            ProtoBuf.ProtoReader.EndSubItem(itemToken, source);
            newItems.Add(item);
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          Data.WeekendEvent[] merged = new Data.WeekendEvent[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.weekendEvents = merged;
          break;
        }
        default:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Root(), source);
          source.SkipField();
          break;
      }
    }
    if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Root(), source);
    return value0;
  }
  /// <summary>
  /// Writes a Theme: key, id and name as string fields 1 to 3, then Level sub-items as field 8 and
  /// Episode sub-items as field 9. Field numbers 4 to 7 are not used by this model.
  /// </summary>
  void _Write(Data.Theme value0, ProtoBuf.ProtoWriter dest) {
    if (value0.GetType() != typeof(Data.Theme)) ThrowUnexpectedSubtype(typeof(Data.Theme), value0.GetType());
    string fieldValue = value0.key;
    if (fieldValue != null) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
      ProtoBuf.ProtoWriter.WriteString(fieldValue, dest);
    }
    string fieldValue1 = value0.id;
    if (fieldValue1 != null) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, dest);
      ProtoBuf.ProtoWriter.WriteString(fieldValue1, dest);
    }
    string fieldValue2 = value0.name;
    if (fieldValue2 != null) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, dest);
      ProtoBuf.ProtoWriter.WriteString(fieldValue2, dest);
    }
    Data.Level[] fieldValue3 = value0.levels;
    if (fieldValue3 != null) {
      for (int i = 0; i < fieldValue3.Length; ++i) {
        Data.Level fieldValue4 = fieldValue3[i];
        // Null levels are skipped, so Theme.levels can come back shorter than it was written.
        if (fieldValue4 != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.String, dest);
          ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(fieldValue4, dest);
          _Write(fieldValue4, dest);
          ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
      }
    }
    Data.Episode[] fieldValue5 = value0.episodes;
    if (fieldValue5 != null) {
      for (int i = 0; i < fieldValue5.Length; ++i) {
        Data.Episode fieldValue6 = fieldValue5[i];
        // Each non-null Episode is wrapped in its own field-9 sub-item.
        if (fieldValue6 != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(9, ProtoBuf.WireType.String, dest);
          ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(fieldValue6, dest);
          _Write(fieldValue6, dest);
          ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
      }
    }
  }
  /// <summary>
  /// Reads a Theme; the three string fields overwrite, and the levels and episodes lists append.
  /// </summary>
  Data.Theme _Read(Data.Theme value0, ProtoBuf.ProtoReader source) {
    int num;
    while ((num = source.ReadFieldHeader()) > 0) {
      switch (num) {
        case 1:
          string fieldValue = default;
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Theme(), source);
          // Later copies of key, id or name replace earlier ones; a null read keeps the old value.
          if ((fieldValue = source.ReadString()) != null) value0.key = fieldValue;
          break;
        case 2:
          string fieldValue1 = default;
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Theme(), source);
          if ((fieldValue1 = source.ReadString()) != null) value0.id = fieldValue1;
          break;
        case 3:
          string fieldValue2 = default;
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Theme(), source);
          if ((fieldValue2 = source.ReadString()) != null) value0.name = fieldValue2;
          break;
        case 8: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Theme(), source);
          Data.Level[] oldArray = value0.levels;
          System.Collections.Generic.List<Data.Level> newItems = new System.Collections.Generic.List<Data.Level>();
          do {
            ProtoBuf.SubItemToken itemToken = ProtoBuf.ProtoReader.StartSubItem(source);
            // Each level starts from a null target and so becomes a new Level, filled by the large
            // Level reader above.
            Data.Level item = _Read((Data.Level) null, source);
            ProtoBuf.ProtoReader.EndSubItem(itemToken, source);
            newItems.Add(item);
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          Data.Level[] merged = new Data.Level[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.levels = merged;
          break;
        }
        case 9: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Theme(), source);
          Data.Episode[] oldArray = value0.episodes;
          System.Collections.Generic.List<Data.Episode> newItems = new System.Collections.Generic.List<Data.Episode>();
          do {
            ProtoBuf.SubItemToken itemToken = ProtoBuf.ProtoReader.StartSubItem(source);
            // Episodes are read the same way under field 9.
            Data.Episode item = _Read((Data.Episode) null, source);
            ProtoBuf.ProtoReader.EndSubItem(itemToken, source);
            newItems.Add(item);
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          Data.Episode[] merged = new Data.Episode[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.episodes = merged;
          break;
        }
        default:
          // Fields 4 to 7 and any other unknown numbers are skipped here.
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Theme(), source);
          source.SkipField();
          break;
      }
    }
    if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.Theme(), source);
    return value0;
  }
  /// <summary>
  /// Writes a WeekendEvent: index, name, description and isPiece as fields 1 to 4, then
  /// CollectBlock sub-items as field 5 and WeekendQuest sub-items as field 6.
  /// </summary>
  void _Write(Data.WeekendEvent value0, ProtoBuf.ProtoWriter dest) {
    if (value0.GetType() != typeof(Data.WeekendEvent)) ThrowUnexpectedSubtype(typeof(Data.WeekendEvent), value0.GetType());
    int fieldValue = value0.index;
    // An index of 0 is omitted, so the first event, if indexed from 0, carries no field 1.
    if (fieldValue != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue, dest);
    }
    string fieldValue1 = value0.name;
    if (fieldValue1 != null) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, dest);
      ProtoBuf.ProtoWriter.WriteString(fieldValue1, dest);
    }
    string fieldValue2 = value0.description;
    if (fieldValue2 != null) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, dest);
      ProtoBuf.ProtoWriter.WriteString(fieldValue2, dest);
    }
    bool fieldValue3 = value0.isPiece;
    // isPiece is written only when true.
    if (fieldValue3 != default(bool)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteBoolean(fieldValue3, dest);
    }
    Data.CollectBlock[] fieldValue4 = value0.collectBlocks;
    if (fieldValue4 != null) {
      for (int i = 0; i < fieldValue4.Length; ++i) {
        Data.CollectBlock fieldValue5 = fieldValue4[i];
        // Null CollectBlocks are skipped and disappear from the read-back array.
        if (fieldValue5 != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, dest);
          ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(fieldValue5, dest);
          _Write(fieldValue5, dest);
          ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
      }
    }
    Data.WeekendQuest[] fieldValue6 = value0.quests;
    if (fieldValue6 != null) {
      for (int i = 0; i < fieldValue6.Length; ++i) {
        Data.WeekendQuest fieldValue7 = fieldValue6[i];
        // Each non-null quest is nested, and its own reward items are nested one level deeper
        // inside it.
        if (fieldValue7 != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, dest);
          ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(fieldValue7, dest);
          _Write(fieldValue7, dest);
          ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
      }
    }
  }
  /// <summary>
  /// Reads a WeekendEvent; scalar fields overwrite, while collectBlocks and quests are gathered
  /// into new arrays appended to any existing ones.
  /// </summary>
  Data.WeekendEvent _Read(Data.WeekendEvent value0, ProtoBuf.ProtoReader source) {
    int num;
    while ((num = source.ReadFieldHeader()) > 0) {
      switch (num) {
        case 1:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendEvent(), source);
          value0.index = source.ReadInt32();
          break;
        case 2:
          string fieldValue = default;
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendEvent(), source);
          // name and description keep their previous values when ReadString yields null.
          if ((fieldValue = source.ReadString()) != null) value0.name = fieldValue;
          break;
        case 3:
          string fieldValue1 = default;
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendEvent(), source);
          if ((fieldValue1 = source.ReadString()) != null) value0.description = fieldValue1;
          break;
        case 4:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendEvent(), source);
          value0.isPiece = source.ReadBoolean();
          break;
        case 5: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendEvent(), source);
          Data.CollectBlock[] oldArray = value0.collectBlocks;
          System.Collections.Generic.List<Data.CollectBlock> newItems = new System.Collections.Generic.List<Data.CollectBlock>();
          do {
            ProtoBuf.SubItemToken itemToken = ProtoBuf.ProtoReader.StartSubItem(source);
            // Each CollectBlock is read with a null target inside its own sub-item, so each entry
            // is a separate new object.
            Data.CollectBlock item = _Read((Data.CollectBlock) null, source);
            ProtoBuf.ProtoReader.EndSubItem(itemToken, source);
            newItems.Add(item);
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          Data.CollectBlock[] merged = new Data.CollectBlock[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.collectBlocks = merged;
          break;
        }
        case 6: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendEvent(), source);
          Data.WeekendQuest[] oldArray = value0.quests;
          System.Collections.Generic.List<Data.WeekendQuest> newItems = new System.Collections.Generic.List<Data.WeekendQuest>();
          do {
            ProtoBuf.SubItemToken itemToken = ProtoBuf.ProtoReader.StartSubItem(source);
            // Quests are read the same way; each one may in turn read a list of reward items.
            Data.WeekendQuest item = _Read((Data.WeekendQuest) null, source);
            ProtoBuf.ProtoReader.EndSubItem(itemToken, source);
            newItems.Add(item);
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          Data.WeekendQuest[] merged = new Data.WeekendQuest[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          value0.quests = merged;
          break;
        }
        default:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendEvent(), source);
          source.SkipField();
          break;
      }
    }
    if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendEvent(), source);
    return value0;
  }
  /// <summary>
  /// Writes a WeekendQuest: index and quantity as fields 1 and 2, and each non-null QuestRewardItem
  /// as a field-3 sub-item.
  /// </summary>
  void _Write(Data.WeekendQuest value0, ProtoBuf.ProtoWriter dest) {
    if (value0.GetType() != typeof(Data.WeekendQuest)) ThrowUnexpectedSubtype(typeof(Data.WeekendQuest), value0.GetType());
    int fieldValue = value0.index;
    if (fieldValue != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue, dest);
    }
    int fieldValue1 = value0.quantity;
    // A quantity of 0 is not written and reads back as the new instance's starting value.
    if (fieldValue1 != default(int)) {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
      ProtoBuf.ProtoWriter.WriteInt32(fieldValue1, dest);
    }
    Data.QuestRewardItem[] fieldValue2 = value0.rewardItems;
    if (fieldValue2 != null) {
      for (int i = 0; i < fieldValue2.Length; ++i) {
        Data.QuestRewardItem fieldValue3 = fieldValue2[i];
        // Null reward items are dropped, shortening the array on a round trip.
        if (fieldValue3 != null) {
          ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, dest);
          ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(fieldValue3, dest);
          _Write(fieldValue3, dest);
          ProtoBuf.ProtoWriter.EndSubItem(token, dest);
        }
      }
    }
  }
  /// <summary>
  /// Reads a WeekendQuest; index and quantity overwrite, reward items append.
  /// </summary>
  Data.WeekendQuest _Read(Data.WeekendQuest value0, ProtoBuf.ProtoReader source) {
    int num;
    while ((num = source.ReadFieldHeader()) > 0) {
      switch (num) {
        case 1:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendQuest(), source);
          value0.index = source.ReadInt32();
          break;
        case 2:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendQuest(), source);
          value0.quantity = source.ReadInt32();
          break;
        case 3: {
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendQuest(), source);
          Data.QuestRewardItem[] oldArray = value0.rewardItems;
          System.Collections.Generic.List<Data.QuestRewardItem> newItems = new System.Collections.Generic.List<Data.QuestRewardItem>();
          do {
            ProtoBuf.SubItemToken itemToken = ProtoBuf.ProtoReader.StartSubItem(source);
            // Each reward item is a fresh QuestRewardItem read inside its own sub-item and closed
            // with the matching token before the next header is checked.
            Data.QuestRewardItem item = _Read((Data.QuestRewardItem) null, source);
            ProtoBuf.ProtoReader.EndSubItem(itemToken, source);
            newItems.Add(item);
          } while (source.TryReadFieldHeader(num));
          int oldLength = oldArray == null ? 0 : oldArray.Length;
          Data.QuestRewardItem[] merged = new Data.QuestRewardItem[oldLength + newItems.Count];
          if (oldArray != null) oldArray.CopyTo(merged, 0);
          newItems.CopyTo(merged, oldLength);
          // The merged array replaces the field reference, so any other holder of the old array
          // still sees only the old entries.
          value0.rewardItems = merged;
          break;
        }
        default:
          if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendQuest(), source);
          source.SkipField();
          break;
      }
    }
    // An empty quest sub-item still becomes a WeekendQuest, so a WeekendEvent's quests array
    // contains no nulls after reading.
    if (value0 == null) ProtoBuf.ProtoReader.NoteObject(value0 = new Data.WeekendQuest(), source);
    return value0;
  }
}
