/* Stand-in for the native receipt checker "nmsl" (NativeValidator's DllImport): keeps no key, refuses every receipt. */

/* The key is not kept: there is nothing to check a signature against. */
void Payment_Init(const unsigned char *public_key, int size)
{
    (void)public_key;
    (void)size;
}

void Payment_Release(void)
{
}

/* 0 is what NativeValidator reads as "the signature did not match". */
int Payment_purchaser_verify(const unsigned char *message, int message_size, const unsigned char *signature, int signature_size)
{
    (void)message;
    (void)message_size;
    (void)signature;
    (void)signature_size;
    return 0;
}
